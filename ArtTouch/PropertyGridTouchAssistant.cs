/*
 * Turns a WinForms PropertyGrid into a touch editor: selecting a property row opens an on-screen
 * keyboard, numeric keypad or pick list, writes the result back and refreshes the grid. The
 * constructor wires two grid events that share the Refreshing flag, lastGridItem and the agree
 * counter. When Refreshing is set, the selection handler ignores the selection changes it causes
 * itself. Clicks on the help pane's child controls go to ctrl_Click, which reselects the previous
 * item and then the current one, so the current row's editor opens again. Scroll-bar lookup,
 * reflection helpers and an expression-based property lookup are also provided.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;

namespace ArtTouch
{
    /// <summary>
    /// Attach keeps one assistant per grid by storing it in the grid's Tag.
    /// </summary>
    public class PropertyGridTouchAssistant
    {
        PropertyGrid propertyGrid;

        /// <summary>
        /// The PropertyGrid which this class "manages".
        /// </summary>
        public PropertyGrid PropertyGrid { get { return propertyGrid; } set { propertyGrid = value; } }
        /// <summary>
        /// Set while this class changes selection or refreshes the grid itself, so that the
        /// SelectedGridItemChanged handler returns without opening an editor.
        /// </summary>
        public bool Refreshing;
        private object lastObject;
        private object currentObject;
        /// <summary>
        /// The item that was selected before the current one; ctrl_Click selects it again to make
        /// the grid raise a new selection change.
        /// </summary>
        private GridItem lastGridItem;
        /// <summary>
        /// Counts help-pane clicks since the last reset; ctrl_Click acts only from the second click
        /// on.
        /// </summary>
        private int agree;
        /// <summary>
        /// Created once and reused, so the same delegate can be removed and added again on each
        /// selection change.
        /// </summary>
        private EventHandler eventHandler;
        private ScrollBar sb;
        private Control PargrdvwClientWindow;
        private int scrollValue;
        public int ScrollValue { get { return scrollValue; } set { scrollValue = value; } }
        /// <summary>
        /// Set on each mouse wheel event; the scroll bar's ValueChanged handler leaves ScrollValue
        /// alone for 100 ms after it.
        /// </summary>
        private DateTime lastUserWheel = DateTime.Now;

        public PropertyGridTouchAssistant(PropertyGrid propertyGrid)
        {
            this.propertyGrid = propertyGrid;
            propertyGrid.SelectedObjectsChanged += delegate
            {
                lastObject = currentObject;
                currentObject = propertyGrid.SelectedObject;
                ScrollValue = 0;
                if (eventHandler == null)
                    eventHandler = new EventHandler(ctrl_Click);
                // The help pane is found by its runtime type name, so the search looks at every
                // child control.
                foreach (var item in propertyGrid.Controls)
                {
                    if (item.GetType().Name == "DocComment")
                    {
                        var ctrls = item as Control;
                        foreach (Control ctrl in ctrls.Controls)
                        {
                            // A child whose text is an ellipsis hides the whole help pane, not
                            // only that child.
                            if (ctrl.Text == "…")
                                ctrls.Visible = false;
                            // Removing before adding keeps one Click subscription per child, even
                            // though this runs on every change of selected object.
                            ctrl.Click -= eventHandler;
                            ctrl.Click += eventHandler;
                        }
                    }
                }
                propertyGrid.ExpandAllGridItems();
            };
            propertyGrid.SelectedGridItemChanged += delegate(object sender, SelectedGridItemChangedEventArgs e)
            {
                // Skips selection changes raised by the grid refresh below or by ctrl_Click.
                if (Refreshing) return;
                propertyGrid.ExpandAllGridItems();
                // With no previous selection there is nothing to compare, so the click count
                // starts over.
                if (e.OldSelection == null)
                {
                    agree = 0;
                    return;
                }
                // The count also starts over when the item being left has a different property
                // name from the one stored last time.
                if ((lastGridItem == null) || (e.OldSelection != null && e.OldSelection.PropertyDescriptor != null && lastGridItem.PropertyDescriptor != null && lastGridItem.PropertyDescriptor.Name != e.OldSelection.PropertyDescriptor.Name))
                {
                    agree = 0;
                }
                lastGridItem = e.OldSelection;
                if (e.NewSelection.GridItemType == GridItemType.Property)
                {
                    bool refreshed = true;
                    // The property is read and written on its parent item's value; when that is
                    // null, the selected object is used instead.
                    object target = e.NewSelection.Parent.Value;
                    if (target == null) target = propertyGrid.SelectedObject;
                    Type type = e.NewSelection.PropertyDescriptor.PropertyType;
                    object oldValue = e.NewSelection.PropertyDescriptor.GetValue(target);
                    // Whichever of the two non-public PropertyGrid methods exists receives the
                    // item and its old value after each write, so the grid handles the change as
                    // it would a typed edit.
                    MethodInfo info = typeof(PropertyGrid).GetMethod("OnPropertyValueSet", BindingFlags.NonPublic | BindingFlags.Instance) ?? typeof(PropertyGrid).GetMethod("OnPropertyValueChangedInternal", BindingFlags.NonPublic | BindingFlags.Instance);
                    if (type == typeof(string))
                    {
                        // Strings with standard values fall through to the pick-list branch below,
                        // which also accepts string.
                        if (!e.NewSelection.PropertyDescriptor.Converter.GetStandardValuesSupported())
                        {
                            string v = DynKeyboard.GetValue(e.NewSelection.Value as string, false);
                            e.NewSelection.PropertyDescriptor.SetValue(target, v);
                            info.Invoke(propertyGrid, new object[] { e.NewSelection, oldValue });
                            // Skips the type checks but still refreshes the grid at the label.
                            goto _return;
                        }
                    }
                    if (type.Name == "TNodeCollection")
                    {
                        string v = e.NewSelection.Value == null ? string.Empty : e.NewSelection.Value.ToString();
                        DynKeyboard kb = new DynKeyboard(v, false, true);
                        if (kb.ShowDialog() == DialogResult.OK)
                        {
                            // The collection type is built by passing the entered text to its
                            // constructor.
                            object collection = Activator.CreateInstance(type, kb.Value);
                            e.NewSelection.PropertyDescriptor.SetValue(target, collection);
                            info.Invoke(propertyGrid, new object[] { e.NewSelection, oldValue });
                        }
                    }
                    else if (type == typeof(double) || type == typeof(float))
                    {
                        // Rounding to 10 decimal places removes binary noise before the value is
                        // shown, e.g. 0.30000000000000004 shows as 0.3.
                        DynNumericKeypad numpad = new DynNumericKeypad(Math.Round(Convert.ToDouble(e.NewSelection.Value), 10).ToString(), "数字小键盘");
                        if (numpad.ShowDialog() == DialogResult.OK)
                        {
                            if (type == typeof(double))
                                e.NewSelection.PropertyDescriptor.SetValue(target, Convert.ToDouble(numpad.Value));
                            else
                                e.NewSelection.PropertyDescriptor.SetValue(target, (float)Convert.ToDouble(numpad.Value));
                            info.Invoke(propertyGrid, new object[] { e.NewSelection, oldValue });
                        }
                    }
                    else if (type.Name == "String[]")
                    {
                        // String arrays get no editor; the row is only expanded so its elements
                        // can be selected.
                        e.NewSelection.Expanded = true;
                    }
                    else if (type == typeof(int))
                    {
                        DynNumericKeypad numpad = new DynNumericKeypad(e.NewSelection.Value.ToString(), "数字小键盘");
                        // Integers use the same keypad with decimal input turned off.
                        numpad.DoubleAllowed = false;
                        if (numpad.ShowDialog() == DialogResult.OK)
                        {
                            e.NewSelection.PropertyDescriptor.SetValue(target, Convert.ToInt32(numpad.Value));
                            info.Invoke(propertyGrid, new object[] { e.NewSelection, oldValue });
                        }
                    }
                    else if (type == typeof(Boolean))
                    {
                    }
                    else if (typeof(Enum).IsAssignableFrom(type) || type == typeof(string))
                    {
                        // A 300x200 dialog with a list of the converter's standard values; it
                        // serves enums and strings that have standard values.
                        Form frm = new Form();
                        frm.ClientSize = new Size(300, 200);
                        frm.StartPosition = FormStartPosition.CenterParent;
                        frm.Font = new Font(propertyGrid.Font.FontFamily, 12, FontStyle.Regular);
                        frm.ControlBox = false;
                        frm.ShowIcon = false;
                        frm.Text = "请选择";
                        frm.FormBorderStyle = FormBorderStyle.FixedDialog;
                        ListBox lb = new ListBox();
                        lb.Font = new Font(propertyGrid.Font.FontFamily, 15, FontStyle.Regular);
                        lb.IntegralHeight = false;
                        // The list fills the width and leaves 43 px at the bottom for the buttons:
                        // 200 - 33 - 10 = 157 px high.
                        lb.Size = new Size(frm.ClientSize.Width, frm.ClientSize.Height - 33 - 10);

                        foreach (var item in e.NewSelection.PropertyDescriptor.Converter.GetStandardValues())
                        {
                            lb.Items.Add(item);
                        }
                        // The current value is preselected.
                        lb.SelectedItem = e.NewSelection.Value;
                        Button btnOk = new Button();
                        btnOk.Text = "确定";
                        btnOk.Size = new Size(100, 33);
                        // OK sits left of Cancel: OK at x = 300 - 200 - 10 = 90, Cancel at x = 300
                        // - 100 - 5 = 195, both at y = 200 - 33 - 5 = 162.
                        btnOk.Left = frm.ClientSize.Width - btnOk.Width * 2 - 10;
                        btnOk.Top = frm.ClientSize.Height - btnOk.Height - 5;
                        Button btnCancel = new Button();
                        btnCancel.Text = "取消";
                        btnCancel.Size = new Size(100, 33);
                        btnCancel.Left = frm.ClientSize.Width - btnCancel.Width - 5;
                        btnCancel.Top = frm.ClientSize.Height - btnCancel.Height - 5;

                        btnOk.DialogResult = DialogResult.OK;
                        btnCancel.DialogResult = DialogResult.Cancel;
                        frm.Controls.Add(lb);
                        frm.Controls.Add(btnCancel);
                        frm.Controls.Add(btnOk);
                        // Enter and Escape close the dialog through the OK and Cancel buttons.
                        frm.AcceptButton = btnOk;
                        frm.CancelButton = btnCancel;
                        if (frm.ShowDialog() == DialogResult.OK)
                        {
                            e.NewSelection.PropertyDescriptor.SetValue(target, lb.SelectedItem);
                            info.Invoke(propertyGrid, new object[] { e.NewSelection, oldValue });
                        }
                    }
                    else
                    {
                        // Types with no editor skip the refresh.
                        refreshed = false;
                    }
                _return:
                    if (refreshed)
                    {
                        try
                        {
                            // Any selection change raised during Refresh is ignored through this
                            // flag, so the editor does not open again; finally clears it even if
                            // Refresh throws.
                            Refreshing = true;
                            propertyGrid.Refresh();
                        }
                        finally
                        {
                            Refreshing = false;
                        }
                    }
                }
            };
            // Expanded once at attach time; both handlers expand the grid again on each change.
            propertyGrid.ExpandAllGridItems();
        }
        /// <summary>
        /// Returns the assistant already stored in the grid's Tag if there is one; otherwise
        /// creates one and replaces whatever the Tag held.
        /// </summary>
        public static PropertyGridTouchAssistant Attach(PropertyGrid propertyGrid)
        {
            if (propertyGrid.Tag is PropertyGridTouchAssistant)
                return propertyGrid.Tag as PropertyGridTouchAssistant;
            PropertyGridTouchAssistant assistant = new PropertyGridTouchAssistant(propertyGrid);
            propertyGrid.Tag = assistant;
            return assistant;
        }

        /// <summary>
        /// Found on first call and cached; while no scroll bar is found, each call searches again.
        /// Once found, its Scroll event stores the new position in ScrollValue.
        /// </summary>
        private ScrollBar GetScrollBar()
        {
            if (sb == null)
            {
                if (GetPargrdvwClientWindow() != null)
                {
                    Control ctrl = null;
                    foreach (Control item in GetPargrdvwClientWindow().Controls)
                    {
                        ctrl = item;
                        if (ctrl is ScrollBar)
                        {
                            (this as PropertyGridTouchAssistant).sb = ctrl as ScrollBar;
                            sb.Scroll += new ScrollEventHandler(delegate(object sender, ScrollEventArgs e)
                            {
                                if (sender is ScrollBar)
                                {
                                    this.ScrollValue = e.NewValue;
                                }
                            });
                            sb.ValueChanged += new EventHandler(delegate
                            {
                                // A stored position past the bar's maximum starts over at 0, e.g.
                                // Maximum 50 with ScrollValue 80 gives 0.
                                if (GetScrollBar().Maximum < ScrollValue)
                                {
                                    this.ScrollValue = 0;
                                }
                                if ((DateTime.Now - lastUserWheel).TotalMilliseconds > 100)
                                    ScrollValue = Math.Min(GetScrollBar().Maximum, ScrollValue);
                            });
                            sb.MouseWheel += new MouseEventHandler(PropertyGridTouchAssistant_MouseWheel);
                            break;
                        }
                    }
                }
            }
            return sb;
        }
        /// <summary>
        /// Caches the grid child whose runtime type is named DocComment. Each match also hooks the
        /// grid's MouseWheel to record wheel time. If none is found, null is returned and the
        /// search runs again on the next call.
        /// </summary>
        private Control GetPargrdvwClientWindow()
        {
            Control onlyCtrl = null;
            if (PargrdvwClientWindow == null)
            {
                foreach (Control item in propertyGrid.Controls)
                {
                    if (item.GetType().Name == "DocComment")
                    {
                        onlyCtrl = item as Control;
                        (this as PropertyGridTouchAssistant).PargrdvwClientWindow = onlyCtrl;
                        propertyGrid.MouseWheel += new MouseEventHandler(PropertyGridTouchAssistant_MouseWheel);
                    }
                }
            }
            return PargrdvwClientWindow;
        }

        void PropertyGridTouchAssistant_MouseWheel(object sender, MouseEventArgs e)
        {
            lastUserWheel = DateTime.Now;
        }

        /// <summary>
        /// Handles clicks on the help pane's children. From the second click on, it selects
        /// lastGridItem under the Refreshing guard, then selects the current item again without the
        /// guard. The handler then sees lastGridItem as the old selection and opens the current
        /// row's editor again.
        /// </summary>
        void ctrl_Click(object sender, EventArgs e)
        {
            agree++;
            if (agree < 2) return;
            GridItem selected = propertyGrid.SelectedGridItem;
            if (lastGridItem != null)
            {
                try
                {
                    Refreshing = true;
                    propertyGrid.SelectedGridItem = lastGridItem;
                }
                catch
                {
                }
                finally
                {
                    Refreshing = false;
                }
            }
            propertyGrid.SelectedGridItem = selected;
        }

        /// <summary>
        /// Reads the grid's non-public gridView field and calls its non-public GetAllGridEntries
        /// method to get every entry, not only the visible ones.
        /// </summary>
        public GridItemCollection GetAllGridEntries()
        {
            Type type = typeof(PropertyGrid);
            System.Reflection.FieldInfo fieldInfo = type.GetField("gridView", BindingFlags.NonPublic | BindingFlags.Instance);
            object gridView = fieldInfo.GetValue(propertyGrid);
            object returnValue = gridView.GetType().InvokeMember("GetAllGridEntries", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod, null, gridView, null);
            return (GridItemCollection)returnValue;
        }

        private void Propertyname_MouseUp(object sender, MouseEventArgs e)
        {
        }

        public PropertyInfo GetPropertyInfo(object Value)
        {
            // Forwards to the generic overload with object for both type arguments and an identity
            // lambda.
            return GetPropertyInfo<object, object>(Value, x => x);
        }

        /// <summary>
        /// Returns the PropertyInfo named by a lambda such as x =&gt; x.Name. It throws
        /// ArgumentException when the body is not a member access, when the member is not a
        /// property, or when TSource is neither the property's reflected type nor a subclass of it.
        /// </summary>
        public PropertyInfo GetPropertyInfo<TSource, TProperty>(TSource source,
                                                     Expression<Func<TSource, TProperty>> propertyLambda)
        {
            Type type = typeof(TSource);

            MemberExpression member = propertyLambda.Body as MemberExpression;
            if (member == null)
                throw new ArgumentException(string.Format(
                    "Expression '{0}' refers to a method, not a property.",
                    propertyLambda.ToString()));

            PropertyInfo propInfo = member.Member as PropertyInfo;
            if (propInfo == null)
                throw new ArgumentException(string.Format(
                    "Expression '{0}' refers to a field, not a property.",
                    propertyLambda.ToString()));

            if (type != propInfo.ReflectedType &&
                !type.IsSubclassOf(propInfo.ReflectedType))
                throw new ArgumentException(string.Format(
                    "Expresion '{0}' refers to a property that is not from type {1}.",
                    propertyLambda.ToString(),
                    type));

            return propInfo;
        }
    }
}
