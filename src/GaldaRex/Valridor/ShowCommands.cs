namespace GaldaRex.Valridor
{
    /// <summary>
    /// The nCmdShow values of user32.dll's ShowWindow, with Win32's numbers.
    /// </summary>
    internal enum ShowCommands
    {
        SW_RESTORE = 9
    }
}
