/*
 * Iteration guard: Check passes 10000 calls, then logs an error and returns false from the 10001st
 * call on.
 */
using UnityEngine;
public struct Failsafer {
    public int count;

    public bool Check() {
        count++;
        if(count > 10000) {
            Debug.LogError("Failsafe hit!");
            return false;
        }
        return true;
    }
}
