using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
namespace ArtControlLibrary
{
    /// <summary>
    /// Text box that pops a keyword list from DataBox while a word is typed and swaps the typed
    /// word for the chosen keyword. DataBox items are read as strings.
    /// </summary>
    public class PostProcessorKeyAutoComplete : TextBox
    {
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ComboBox DataBox;
        private AutoCompleteWindow window;
        private bool MouseIsDown = false;

        //to define difference in words - default " " space
        public string WordDelimiter = " ";
        public void SetDataBox(ComboBox box) { DataBox = box;  }

        public PostProcessorKeyAutoComplete() : base()    {}

        /// <summary>
        /// when the text inside the textbox changes - the method takes the word being typed
        /// and opens the autocomplete window at the first item that starts with it
        /// </summary>
        /// <param name="e"></param>
        protected override void OnTextChanged(EventArgs e)
        {
            AcceptsTab = true;

            // With no data source, no items, or text selected, nothing is matched and any open
            // list stays as it is.
            if (DataBox == null || DataBox.Items.Count == 0 || SelectionLength != 0)
            {
                base.OnTextChanged(e); return;
            }
            Text.ToUpper();
            // Matching ignores case, so "dri" and "DRI" find the same items.
            string lastWord = GetLastWordUpper().ToUpper();

            if (lastWord.Length > 0)
            {
                int pos = 0;
                bool found = false;
                foreach (string item in DataBox.Items)
                {
                    // An item equal to the whole typed word does not open the list, so a finished
                    // keyword does not keep it popping up.
                    if (item.StartsWith(lastWord, StringComparison.OrdinalIgnoreCase) && item.ToUpper() != lastWord)
                    {
                        OpenWindow(pos); found = true; break;
                    }
                    pos++;
                }
                if (!found) CloseWindowSafe();
            }
            else
            {
                CloseWindowSafe();
            }
            base.OnTextChanged(e);
        }
        /// <summary>
        /// gets the word we are currently
        /// </summary>
        /// <returns></returns>
        private string GetLastWordUpper()
        {
            // Scans back from the caret to the last delimiter. The word starts just after that
            // delimiter, so for "G0 DR|" the word is "DR"; with no delimiter it starts at index 0.
            int last = Text.Substring(0, SelectionStart).LastIndexOf(WordDelimiter);
            if (last < 0) last = 0; else last += WordDelimiter.Length;
            // Returns the text from the word start up to the caret and ignores anything after it.
            return Text.Substring(last, SelectionStart - last);
        }
        /// <summary>
        /// Get the position of the word we are currently in point format
        /// </summary>
        /// <returns></returns>
        private Point GetLastWordPos()
        {
            int last = Text.Substring(0, SelectionStart).LastIndexOf(WordDelimiter);
            if (last < 0) last = 0;
            return GetPositionFromCharIndex(last);
        }
        /// <summary>
        /// replaces the last word with the given string
        /// </summary>
        /// <param name="WordToInsert"></param>
        private void AppleLastWord(string WordToInsert)
        {
            // Uses the same word bounds as GetLastWordUpper, so the replaced span is the span that
            // was matched. The delimiter before that span is kept.
            int last = Text.Substring(0, SelectionStart).LastIndexOf(WordDelimiter);
            if (last < 0) last = 0; else last += WordDelimiter.Length;
            Text = Text.Remove(last, SelectionStart - last);
            Text = Text.Insert(last, WordToInsert);
            // Puts the caret right after the inserted word. For example, inserting "DRILL" at
            // index 3 gives caret 8.
            SelectionStart = last + WordToInsert.Length;
        }
        /// <summary>
        /// opens a autocomplete window - and sets the selectedindex to the chosen param
        /// if the window is already visible only the selected index is changed
        /// </summary>
        /// <param name="selected"></param>
        private void OpenWindow(int selected)
        {
            Point pos = new Point();
            // While the list is shown, typing only moves its selection and never rebuilds or moves
            // it.
            if (window != null && window.Visible)
            {
                window.SetSelectedIndex(selected);
                return;
            }
            try
            {
                // Set for the duration so that focus leaving to the new window does not close it
                // in OnLostFocus.
                MouseIsDown = true;
                pos = GetLastWordPos();
                // Drops the popup about two font heights below the word so it does not cover the
                // typed text.
                pos.Offset(0, (int)(this.Font.Size * (float)2));
                if (window == null || window.IsDisposed)
                {
                    window = new AutoCompleteWindow(DataBox.Items.GetEnumerator(),
                        selected, PointToScreen(pos));
                    window.Location = PointToScreen(pos);
                    // The handler is attached only when the window is created, so reloading an
                    // existing window does not add it twice.
                    window.OnDoubleClickItem += delegate(object o, MouseEventArgs e)
                    {
                        int index = window.list.IndexFromPoint(e.Location);
                        if (index != -1)
                        {
                            AppleLastWord(window.GetSelected().ToString());
                            CloseWindowSafe();
                        }
                    };
                }
                else
                {
                    window.ReloadWindow(DataBox.Items.GetEnumerator(),
                        selected, PointToScreen(pos));
                }
                // Takes focus back from the popup so typing continues in the text box.
                Focus();
            }
            finally
            {
                MouseIsDown = false;
            }
        }

        /// <summary>
        /// when a key is pressed - If the window is visible we would like to see 
        /// if they key was UP/DOWN/ENTER/ESC - while all others will close the window.
        /// we will also change selectedIndex of the window and/or change the text of the textbox
        /// by calling applyLastWord.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (window != null && window.Visible)
            {
                // While the list is open, navigation keys are consumed and never reach the text.
                // The last branch gives other keys back for normal typing.
                e.Handled = true;
                e.SuppressKeyPress = true;
                if (e.KeyCode == Keys.Down)
                    window.MoveSelected(1);


                else if (e.KeyCode == Keys.Up)
                    window.MoveSelected(-1);
                else if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Right)
                    CloseWindowSafe();
                else if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Tab)
                {
                    AppleLastWord(window.GetSelected().ToString());
                    CloseWindowSafe();
                }
                else if (e.KeyCode == Keys.Escape)
                    CloseWindowSafe();

                else
                {
                    e.Handled = false;
                    e.SuppressKeyPress = false;
                }
            }

            base.OnKeyDown(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
        }

        [System.Security.Permissions.UIPermission(System.Security.Permissions.SecurityAction.LinkDemand, Window = System.Security.Permissions.UIPermissionWindow.AllWindows)]
        /// <summary>
        /// if we are opening the window and the users pressed enter- we would like the textbox to remove the "enter"
        /// which will end the current line in the textbox. thats why we have this ProcessDialogKey override 
        /// </summary>
        /// <param name="keyCode"></param>
        /// <returns></returns>
        protected override bool ProcessDialogKey(Keys KeyCode)
        {
            // Return and Tab are caught again here because they can be handled as dialog keys
            // before OnKeyDown runs. Returning false keeps the default handling, such as moving
            // focus on Tab.
            if (window != null && window.Visible)
            {
                if (KeyCode == Keys.Return || KeyCode == Keys.Tab)
                {
                    AppleLastWord(window.GetSelected().ToString());
                    CloseWindowSafe();
                }
                else if (KeyCode == Keys.Escape)
                {
                    CloseWindowSafe();
                }
                else
                {
                    return base.ProcessDialogKey(KeyCode);
                }
                return false;
            }
            return base.ProcessDialogKey(KeyCode);
        }

        /// <summary>
        /// closing a window if its not disposed 
        /// </summary>
        private void CloseWindowSafe()
        {
            if (window != null)
                if (!window.IsDisposed)
                    window.Hide();
        }

        /// <summary>
        /// closing a window if its not disposed
        /// </summary>
        private void CloseWindowDispose()
        {
            if (window != null)
                if (!window.IsDisposed)
                    window.Hide();
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            CloseWindowSafe();

            base.OnMouseClick(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            // While OpenWindow is running, the focus loss it causes is ignored, and the base
            // handler is not called either.
            if (!MouseIsDown)
            {
                if (window != null)
                    if (!window.IsDisposed)
                        CloseWindowDispose();
                base.OnLostFocus(e);
            }
        }

    }
}
