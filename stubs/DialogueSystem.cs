// Stand-in for the Dialogue System for Unity, which is not to be had here: its Lua variables and
// actor fields, kept in memory.
using System.Collections.Generic;

namespace PixelCrushers.DialogueSystem {
public static class DialogueLua {
    static readonly Dictionary<string, object> values = new Dictionary<string, object>();

    public static void SetVariable(string variable, object value) {
        values["Variable." + variable] = value;
    }

    public static Lua.Result GetVariable(string variable) => Get("Variable." + variable);

    public static void SetActorField(string actor, string field, object value) {
        values["Actor." + actor + "." + field] = value;
    }

    public static Lua.Result GetActorField(string actor, string field) => Get("Actor." + actor + "." + field);

    static Lua.Result Get(string key) => new Lua.Result(values.TryGetValue(key, out var value) ? value : null);
}

public static class Lua {
    /// <summary>
    /// A Lua value: nil when unset, which reads as "" and false.
    /// </summary>
    public struct Result {
        readonly object value;

        public Result(object value) {
            this.value = value;
        }

        public string asString => value?.ToString() ?? "";
        public bool asBool => value != null && !false.Equals(value);
    }
}
}
