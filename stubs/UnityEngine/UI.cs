// Stand-in for the Unity engine: the UI components that src/ reads; the example types, toggles
// and clicks through Engine.
using System;

namespace UnityEngine.UI;

public class Text : Component
{
    public string text = "";
}

public class Selectable : Component
{
    public bool interactable = true;

    public bool IsInteractable()
    {
        return interactable;
    }
}

public class Button : Selectable
{
    public Action onClick;
}

public class InputField : Selectable
{
}
