namespace EventSystem
{
    /// <summary>
    /// Input event type names. The string value is what goes into GameEvent.type, and Equals
    /// compares it, so a changed value must change in every sender and listener too.
    /// </summary>
    public class InputEvents
    {
        // Signals to block the input
        public const string BLOCK_INPUT = "BlockInput";

        // Signals to unblock the input
        public const string UNBLOCK_INPUT = "UnblockInput";

        // Signals to simulate some click at the position on the cell
        public const string SIMULATE_CLICK_AT = "SimulateClickAt";


        // Click

        // Signals to invoke down event
        public const string DOWN = "Down";

        // Signals to invoke up event
        public const string UP = "Up";

        // Signals to invoke click event
        public const string CLICK = "Click";

        // Signals to invoke click interactable event
        public const string CLICK_INTERACTABLE = "ClickInteractable";


        // Cursor

        // Signals to invoke cursor-over event
        public const string CURSOR_OVER = "CursorOver";

        // Signals to invoke cursor-out event
        public const string CURSOR_OUT = "CursorOut";

        // Signals to invoke cursor-entered event
        public const string CURSOR_ENTERED = "CursorEntered";


        // Drag

        // Signals to invoke drag-move event
        public const string DRAG_MOVE = "DragMove";


        // Scroll

        // Signals to invoke scroll event
        public const string SCROLL_WHEEL = "ScrollWheel";


        // System

        // System signals to invoke back button press event
        public const string BACK_BUTTON_PRESS = "BackButtonPress";

        /// <summary>
        /// Focus and pause are separate pairs of names, so a listener needing both kinds must
        /// subscribe to each of the four.
        /// </summary>
        public const string FOCUS_RESTORED = "FocusRestored";

        public const string FOCUS_LOST = "FocusLost";

        public const string APPLICATION_PAUSED = "ApplicationPaused";

        public const string APPLICATION_RESUMED = "ApplicationResumed";


        // Gameplay

        public const string START_DRAGGING_TILE = "StartDraggingTile";

        public const string CANCEL_DRAGGING = "CancelDragging";

        public const string STOP_DRAGGING_TILE = "StopDraggingTile";

        public const string CLICK_ON_TILE = "ClickOnTile";

        public const string UI_TAPPED = "UITapped";

    }
}
