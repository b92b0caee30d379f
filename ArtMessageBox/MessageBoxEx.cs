/*
 * MessageBoxEx stands in for the standard message box and sends each Show call down one of two
 * paths. When useTouch is true, it builds a DynMessageBox from the message, button texts and
 * caption. Otherwise it calls System.Windows.Forms.MessageBox, recording the window title in
 * WindowTitles while the box is open. Overloads that take an owner check whether the owner is a
 * Form created on another thread; if so, they re-run the display through Form.Invoke on that
 * form's thread. GetButtonsText turns a MessageBoxButtons value into the ordered button texts that
 * the touch dialog receives.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

namespace ArtMessageBox
{
    public static class MessageBoxEx
    {
        #region Show MessageBox functions

        /// <summary>
        /// Shows a message with a single button and the fixed ab.db(1588804850) title, with no
        /// owner window.
        /// </summary>
        public static System.Windows.Forms.DialogResult Show(string message)
        {
            // Only the touch path uses this one-element array; the native box supplies its own
            // default button.
            string[] ButtonsText = { ab.db(1588805047) };
            if (useTouch)
            {
                DynMessageBox Dialog = new DynMessageBox(message, ButtonsText);
                return Dialog.ShowDialog();
            }
            else
            {
                // The title stays in WindowTitles only while the modal native box is open, because
                // Show blocks until it closes.
                WindowTitles.Add(ab.db(1588804850));
                var TempResult = System.Windows.Forms.MessageBox.Show(message, ab.db(1588804850));
                WindowTitles.Remove(ab.db(1588804850));
                return TempResult;
            }
        }

        /// <summary>
        /// Shows a one-button message parented to owner, moving onto the owner's UI thread when the
        /// caller is on a different thread.
        /// </summary>
        public static System.Windows.Forms.DialogResult Show(System.Windows.Forms.IWin32Window owner, string message)
        {
            string[] ButtonsText = { ab.db(1588805047) };
            if (useTouch)
            {
                DynMessageBox Dialog = new DynMessageBox(message, ButtonsText);
                if (owner is Form)
                {
                    // A form must be shown from the thread that created its owner, so ShowDialog
                    // is marshalled onto f's thread, with f passed as the owner.
                    if ((owner as Form).InvokeRequired)
                    {
                        Form f = owner as Form;
                        return (DialogResult)f.Invoke(new Func<IWin32Window, DialogResult>(Dialog.ShowDialog), f);
                    }
                }
                // This is reached when owner is not a Form, or when it is a Form already on the
                // calling thread.
                return Dialog.ShowDialog(owner);
            }
            else
            {
                WindowTitles.Add(ab.db(1588804850));
                DialogResult TempResult;
                if ((owner is Form) && ((Form)owner).InvokeRequired)
                {
                    Form f = (owner as Form);
                    // Invoke runs the three-argument owner overload on the form's thread. That
                    // overload adds and removes its own copy of the title, so during the call
                    // WindowTitles briefly holds the title twice.
                    TempResult = (DialogResult)f.Invoke(new Func<IWin32Window, string, string, DialogResult>(Show), f, message, ab.db(1588804850));
                }
                else
                {
                    TempResult = System.Windows.Forms.MessageBox.Show(owner, message, ab.db(1588804850));
                }
                WindowTitles.Remove(ab.db(1588804850));
                return TempResult;
            }
        }

        /// <summary>
        /// Like Show(message), but the caller's caption is used as the title and is also what
        /// WindowTitles records.
        /// </summary>
        public static System.Windows.Forms.DialogResult Show(string message, string caption)
        {
            string[] ButtonsText = { ab.db(1588805047) };
            if (useTouch)
            {
                DynMessageBox Dialog = new DynMessageBox(message, ButtonsText, caption);
                return Dialog.ShowDialog();
            }
            else
            {
                WindowTitles.Add(caption);
                System.Windows.Forms.DialogResult returnSelection = System.Windows.Forms.MessageBox.Show(message, caption);
                WindowTitles.Remove(caption);
                return returnSelection;
            }
        }

        /// <summary>
        /// Owner-aware version of Show(message, caption). The touch and native paths each handle a
        /// cross-thread Form owner separately.
        /// </summary>
        public static DialogResult Show(System.Windows.Forms.IWin32Window owner, string message, string caption)
        {
            string[] ButtonsText = { ab.db(1588805047) };
            if (useTouch)
            {
                DynMessageBox Dialog = new DynMessageBox(message, ButtonsText, caption);
                if (owner is Form)
                {
                    if ((owner as Form).InvokeRequired)
                    {
                        Form f = owner as Form;
                        // When Invoke is not needed, control falls through to the
                        // ShowDialog(owner) call after the if/else, so a same-thread Form owner is
                        // shown directly.
                        return (DialogResult)f.Invoke(new Func<IWin32Window, DialogResult>(Dialog.ShowDialog), f);
                    }
                }
                else
                {
                    return Dialog.ShowDialog(owner);
                }
                return Dialog.ShowDialog(owner);
            }
            else
            {
                WindowTitles.Add(caption);
                if ((owner is Form) && ((Form)owner).InvokeRequired)
                {
                    Form f = (owner as Form);
                    // The recursive Show call runs on the form's thread. There InvokeRequired is
                    // false, so it takes the direct MessageBox.Show branch.
                    var result = f.Invoke(new Func<IWin32Window, string, string, DialogResult>(Show), f, message, caption);
                    // The outer entry is removed only after Invoke returns, which is after the
                    // user has closed the box.
                    WindowTitles.Remove(caption);
                    return (DialogResult)result;
                }
                else
                {
                    var result = System.Windows.Forms.MessageBox.Show(owner, message, caption);
                    WindowTitles.Remove(caption);
                    return result;
                }
            }
        }
        /// <summary>
        /// In touch mode, buttons is first turned into an ordered array of labels. The
        /// DynMessageBox then shows that many buttons in that order.
        /// </summary>
        public static DialogResult Show(string message, string caption, MessageBoxButtons buttons)
        {
            if (useTouch)
            {
                // For example, YesNoCancel gives three labels and any unlisted value gives one
                // label (see GetButtonsText).
                string[] ButtonsText = GetButtonsText(buttons);
                var ArtButtonWindow = new DynMessageBox(message, ButtonsText, caption);
                return ArtButtonWindow.ShowDialog();
            }
            else
            {
                WindowTitles.Add(caption);
                var result = System.Windows.Forms.MessageBox.Show(message, caption, buttons);
                WindowTitles.Remove(caption);
                return result;
            }
        }

        /// <summary>
        /// Owner-aware version of the buttons overload, using the same thread-marshalling pattern
        /// as the other owner overloads.
        /// </summary>
        public static DialogResult Show(System.Windows.Forms.IWin32Window owner, string message, string caption, MessageBoxButtons buttons)
        {
            if (useTouch)
            {
                string[] ButtonsText = GetButtonsText(buttons);
                var ArtButtonWindow = new DynMessageBox(message, ButtonsText, caption);
                if (owner is Form)//Child Dialog
                {
                    if ((owner as Form).InvokeRequired)//Invoke for thread safetly
                    {
                        Form f = owner as Form;
                        return (DialogResult)f.Invoke(new Func<IWin32Window, DialogResult>(ArtButtonWindow.ShowDialog), f);
                    }
                }
                else//No form as a parent dialog
                {
                    return ArtButtonWindow.ShowDialog(owner);
                }
                return ArtButtonWindow.ShowDialog(owner);
            }
            else
            {
                WindowTitles.Add(caption);
                if ((owner is Form) && ((Form)owner).InvokeRequired)
                {
                    Form f = (owner as Form);
                    // The delegate type picks the four-argument owner overload, so the call
                    // recurses into this same method on the UI thread.
                    var result = f.Invoke(new Func<IWin32Window, string, string, MessageBoxButtons, DialogResult>(Show), f, message, caption, buttons);
                    WindowTitles.Remove(caption);
                    return (DialogResult)result;
                }
                else
                {
                    var result = System.Windows.Forms.MessageBox.Show(owner, message, caption, buttons);
                    WindowTitles.Remove(caption);
                    return result;
                }
            }
        }

        /// <summary>
        /// In touch mode the icon is not used; the DynMessageBox receives only the message, the
        /// button labels and the caption.
        /// </summary>
        public static DialogResult Show(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            if (useTouch)
            {
                string[] ButtonsText = GetButtonsText(buttons);
                var ArtButtonWindow = new DynMessageBox(message, ButtonsText, caption);
                return ArtButtonWindow.ShowDialog();
            }
            else
            {
                WindowTitles.Add(caption);
                var result = System.Windows.Forms.MessageBox.Show(message, caption, buttons, icon);
                WindowTitles.Remove(caption);
                return result;
            }
        }

        /// <summary>
        /// The fullest owner overload. Only the native path passes the icon on.
        /// </summary>
        public static DialogResult Show(System.Windows.Forms.IWin32Window owner, string message, string caption,
                                        MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            if (useTouch)
            {
                string[] ButtonsText = GetButtonsText(buttons);
                var ArtButtonWindow = new DynMessageBox(message, ButtonsText, caption);
                if (owner is Form)//Child Dialog
                {
                    if ((owner as Form).InvokeRequired)//Invoke for thread safetly
                    {
                        Form f = owner as Form;
                        return (DialogResult)f.Invoke(new Func<IWin32Window, DialogResult>(ArtButtonWindow.ShowDialog), f);
                    }
                }
                else//No form as a parent dialog
                {
                    return ArtButtonWindow.ShowDialog(owner);
                }
                return ArtButtonWindow.ShowDialog(owner);
            }
            else
            {
                WindowTitles.Add(caption);
                if ((owner is Form) && ((Form)owner).InvokeRequired)
                {
                    Form f = (owner as Form);
                    // Arguments go in an explicit object array to match the five parameters of
                    // this same overload, which then runs again on the form's thread.
                    var result = f.Invoke(new Func<IWin32Window, string, string, MessageBoxButtons, MessageBoxIcon, DialogResult>(Show), new object[] { f, message, caption, buttons, icon });
                    WindowTitles.Remove(caption);
                    return (DialogResult)result;
                }
                else
                {
                    var result = System.Windows.Forms.MessageBox.Show(owner, message, caption, buttons, icon);
                    WindowTitles.Remove(caption);
                    return result;
                }
            }
        }

        #endregion

        #region Functions and variables used to force the correct button show up in the right orders(array)
        /// <summary>
        /// Maps each MessageBoxButtons value to an ordered array of ab.db labels for DynMessageBox.
        /// The same value ab.db(1588804820) ends the YesNoCancel, RetryCancel and OKCancel arrays.
        /// ab.db(1588804807) appears in both RetryCancel and AbortRetryIgnore.
        /// </summary>
        static string[] GetButtonsText(MessageBoxButtons buttons)
        {
            if (buttons == MessageBoxButtons.YesNoCancel)
            {
                string[] ButtonsOrders = { ab.db(1588804839), ab.db(1588804845), ab.db(1588804820) };
                return ButtonsOrders;
            }
            else if (buttons == MessageBoxButtons.YesNo)
            {
                string[] ButtonsOrders = { ab.db(1588804839), ab.db(1588804845) };
                return ButtonsOrders;
            }
            else if (buttons == MessageBoxButtons.RetryCancel)
            {
                string[] ButtonsOrders = { ab.db(1588804807), ab.db(1588804820) };
                return ButtonsOrders;
            }
            else if (buttons == MessageBoxButtons.OKCancel)
            {
                string[] ButtonsOrders = { ab.db(1588805047), ab.db(1588804820) };
                return ButtonsOrders;
            }
            else if (buttons == MessageBoxButtons.AbortRetryIgnore)
            {
                string[] ButtonsOrders = { ab.db(1588804659), ab.db(1588804807), ab.db(1588804671) };
                return ButtonsOrders;
            }
            else//Judgemet call: If case the correct Option does not conform then default to 1 OK button
            {
                // This branch covers every value not tested above, including MessageBoxButtons.OK.
                // It returns the same single label that the button-less Show overloads use.
                string[] ButtonsOrders = { ab.db(1588805047) };
                return ButtonsOrders;
            }
        }//Sets what button will be displayed in the correct order

        /// <summary>
        /// Switches the whole class between DynMessageBox (true) and the native MessageBox (false,
        /// the default). Because it is static, changing it affects every later call from any
        /// caller.
        /// </summary>
        public static bool useTouch = false;
        /// <summary>
        /// Set from DynMessageBox.Instances when the class is first initialized.
        /// </summary>
        public static List<DynMessageBox> Instances = DynMessageBox.Instances;
        /// <summary>
        /// Holds the titles of native boxes currently on screen. A title can appear more than once
        /// when boxes with the same title overlap, or during the cross-thread recursion described
        /// above.
        /// </summary>
        public static List<string> WindowTitles = new List<string>();

        /// <summary>
        /// Passes straight through to DynMessageBox.killAllBoxes. It does nothing itself to the
        /// native boxes recorded in WindowTitles.
        /// </summary>
        public static void killAllBoxes()
        {
            DynMessageBox.killAllBoxes();
        }
        #endregion
    }

}
