namespace EventSystem
{
    /// <summary>
    /// In the notes below, bool means boolParam and texParam means textParam of GameEvent.
    /// GameEvent(type, bool, text) fills both for OPEN_WINDOW and CLOSE_WINDOW.
    /// </summary>
    public class WindowEvents
    {
        // Signals to open a window with the specified name
        // bool = force open activation
        // texParam = window name
        public const string OPEN_WINDOW = "OpenWindow";

        // Signals to close a window with the specified name
        // bool = force close activation
        // texParam = window tag
        public const string CLOSE_WINDOW = "CloseWindow";


        // Messages that a window with the specified window name is focused
        // bool = force close activation
        // texParam = window name
        public const string WINDOW_OPENED = "WindowOpened";


        // Messages that a window with the specified window name has been closed
        // texParam = window name
        public const string WINDOW_CLOSED = "WindowClosed";


        // Signals to hold the current window
        // bool = force hold activation
        public const string HOLD_WINDOW = "HoldWindow";


        // Message that the window is held
        // texParam = window name
        public const string WINDOW_HOLDED = "WindowHolded";


        // Signals to resume the holded window
        // bool = force resume activation
        public const string RESUME_WINDOW = "ResumeeWindow";


        // Message that the window is resumed
        // texParam = window name
        public const string WINDOW_RESUMED = "WindowResumed";


        // Message that the window starts its animation
        // EventParam = window callback
        public const string WINDOW_START_ANIMATION = "WindowStartAnimation";


        // Message that the window modal window is opened
        // texParam = window name
        public const string OPEN_MODAL_WINDOW = "OpenModalWindow";


        // Message that the window modal window is closed
        // texParam = window name
        public const string CLOSE_MODAL_WINDOW = "CloseModalWindow";

        /// <summary>
        /// These values differ from the modal pair, so modal and non-modal listeners never receive
        /// each other's events.
        /// </summary>
        public const string OPEN_NON_MODAL_WINDOW = "OpenNonModalWindow";

        public const string CLOSE_NON_MODAL_WINDOW = "CloseNonModalWindow";
    }
}
