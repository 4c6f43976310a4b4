// Stand-in for the Unity engine's immediate-mode GUI: draws the controls as text, numbered in order.
using System.Collections.Generic;

namespace UnityEngine;

public class GUISkin { }
public class GUILayoutOption { }

public static class Screen { public static int width = 800, height = 600; }

public static class GUI
{
    public static GUISkin skin { set { if (GUILayout.lines == null) throw new System.ArgumentException("GUI only inside OnGUI"); } }
    public static void Label(Rect position, string text) => GUILayout.Label(text);
    public static void Box(Rect position, string text) => GUILayout.Label("| " + text + " |");
}

public static class GUILayout
{
    public static int click;    // the button that the next frame presses
    public static Dictionary<int, string> typed = new Dictionary<int, string>();    // text put into a field the next frame
    internal static List<string> lines;
    static string row;
    static int count;

    internal static void Begin() => (lines, row, count) = (new List<string>(), null, 0);

    internal static string End()
    {
        EndHorizontal();
        click = 0;
        typed.Clear();
        var text = string.Join("\n", lines);
        lines = null;
        return text;
    }

    static void Add(string text)
    {
        if (row == null)
            lines.Add(text);
        else
            row += (row == "" ? "" : " ") + text;
    }

    /// <summary>
    /// BeginArea, Space and the Width and Height options change nothing here, whereas Unity lays
    /// controls out by them.
    /// </summary>
    public static void BeginArea(Rect screenRect) { }
    public static void EndArea() { }
    public static void Space(float pixels) { }
    public static GUILayoutOption Width(float width) => new GUILayoutOption();
    public static GUILayoutOption Height(float height) => new GUILayoutOption();
    public static void Label(string text, params GUILayoutOption[] options) => Add(text);

    public static void BeginHorizontal()
    {
        EndHorizontal();
        row = "";
    }

    public static void EndHorizontal()
    {
        if (!string.IsNullOrEmpty(row))
            lines.Add(row);
        row = null;
    }

    public static string TextField(string text, params GUILayoutOption[] options)
    {
        text = typed.GetValueOrDefault(++count, text);
        Add("[" + count + ": " + text + "]");
        return text;
    }

    public static bool Button(string text, params GUILayoutOption[] options)
    {
        Add("[" + ++count + " " + text + "]");
        return click == count;
    }
}
