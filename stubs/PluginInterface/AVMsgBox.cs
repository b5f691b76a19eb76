// Stand-in for the maker's native plugin's message box: holds one pending dialog, prints it, and
// is answered by the host's `answer` command.
public enum AVMsgBoxType { OK, YES_NO }

public enum AVMsgBoxResponse { OK, YES, NO }

public delegate void AVMsgBoxHandler(AVMsgBoxResponse response);

public static class AVMsgBox
{
    internal static string title, text;
    internal static AVMsgBoxType type;
    static AVMsgBoxHandler handler;

    public static void Show(string title, string text) { Show(title, text, AVMsgBoxType.OK, null); }

    public static void Show(string title, string text, AVMsgBoxType type, AVMsgBoxHandler handler)
    {
        AVMsgBox.title = title;
        AVMsgBox.text = text;
        AVMsgBox.type = type;
        AVMsgBox.handler = handler;
        PluginInterface.Print("[dialog] " + title + ": " + text.Replace(System.Environment.NewLine, " ") + " [" + type + "]");
    }

    public static bool IsShowingDialog() { return title != null; }

    public static void Dismiss() { title = null; }

    // Closes the dialog, then hands the answer to its handler.
    internal static void Answer(AVMsgBoxResponse response)
    {
        AVMsgBoxHandler answered = handler;
        Dismiss();
        answered?.Invoke(response);
    }
}
