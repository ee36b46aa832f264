using System;
using System.Windows.Controls;

namespace AutoGraphUI.Classes
{
    /// <summary>
    /// Tells which of the window's buttons was pressed.
    /// </summary>
    public class ButtonClickedEventArgs : EventArgs
    {
        public ButtonClickedEventArgs(Button button)
        {
            UIButton = button;
        }

        public Button UIButton { get; }
    }
}
