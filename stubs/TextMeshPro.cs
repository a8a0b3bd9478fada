// Stand-in for TextMesh Pro, which is not to be had here: its text and input field components
// hold their text.
using UnityEngine;

namespace TMPro {
public class TextMeshProUGUI : Component {
    public string text;
}

public class TMP_InputField : Component {
    public string text = "";
}
}
