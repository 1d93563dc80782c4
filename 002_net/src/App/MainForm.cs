/*
 * Static helpers each cast untyped object arguments to one Windows Forms, collection or reflection
 * type, then do a single property set, event subscription, lookup or call, so setup code can drive
 * every control through uniform calls. A wrong argument type fails with InvalidCastException at
 * the cast, and a null target fails with NullReferenceException at the member access. The layout
 * helpers follow the designer sequence: set properties and wire handlers, add children, then call
 * EndInit and ResumeLayout or PerformLayout so deferred layout runs once. The later helpers cover
 * login wiring, string joining and comparison, list-view cell lookup and Control.Invoke for
 * marshalling onto the thread that owns a control. No helper keeps state; all state lives in the
 * objects passed in.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using net.zaltaro.common;
using net.zaltaro.common.ui;

namespace App
{
	public partial class MainForm : Form
	{
        internal static object GetResourceObject(object resources, object name)
        {
            // GetObject returns null when the name is absent; casting the result to Image or Icon
            // downstream then yields null rather than throwing.
            return ((ResourceManager)resources).GetObject((string)name);
        }


        internal static void SetToolStripItemImage(object item, object image)
        {
            ((ToolStripItem)item).Image = (Image)image;
        }


        internal static object GetChildControls(object control)
        {
            // Returns the live collection, not a copy, so adding to it through AddChildControl
            // changes the control at once.
            return ((Control)control).Controls;
        }


        /// <summary>
        /// Adding a control that already has a parent moves it here. Docked siblings are laid out
        /// from the last index in the collection to the first, so the order of these calls decides
        /// which docked child claims an edge first.
        /// </summary>
        internal static void AddChildControl(object controls, object child)
        {
            ((Control.ControlCollection)controls).Add((Control)child);
        }


        internal static void SetControlDock(object control, DockStyle dock)
        {
            ((Control)control).Dock = dock;
        }


        internal static void SetGroupBoxTabStop(object groupBox, bool tabStop)
        {
            ((GroupBox)groupBox).TabStop = tabStop;
        }


        internal static void SetControlAutoSize(object control, bool autoSize)
        {
            ((Control)control).AutoSize = autoSize;
        }


        internal static Color GetDefaultControlColor()
        {
            return SystemColors.Control;
        }


        internal static void SetControlBackColor(object control, Color color)
        {
            ((Control)control).BackColor = color;
        }


        internal static void SetLinkBehavior(object linkLabel, LinkBehavior behavior)
        {
            ((LinkLabel)linkLabel).LinkBehavior = behavior;
        }


        internal static Color GetDarkSlateBlueColor()
        {
            return Color.DarkSlateBlue;
        }


        internal static void SetLinkColor(object linkLabel, Color color)
        {
            ((LinkLabel)linkLabel).LinkColor = color;
        }


        internal static void SetLabelTabStop(object label, bool tabStop)
        {
            ((Label)label).TabStop = tabStop;
        }


        /// <summary>
        /// Subscriptions accumulate: calling this twice with the same handler makes it run twice
        /// per click.
        /// </summary>
        internal static void AddLinkClickedHandler(object linkLabel, object handler)
        {
            ((LinkLabel)linkLabel).LinkClicked += (LinkLabelLinkClickedEventHandler)handler;
        }


        internal static object GetListViewColumns(object listView)
        {
            return ((ListView)listView).Columns;
        }


        /// <summary>
        /// AddRange appends after any existing columns, so array order becomes left-to-right column
        /// order.
        /// </summary>
        internal static void AddColumnHeaders(object columns, object headers)
        {
            ((ListView.ColumnHeaderCollection)columns).AddRange((ColumnHeader[])headers);
        }


        internal static void SetControlContextMenu(object control, object menu)
        {
            ((Control)control).ContextMenuStrip = (ContextMenuStrip)menu;
        }


        /// <summary>
        /// FullRowSelect, GridLines and column headers only show in Details view, so
        /// SetListViewMode must select Details for them to matter.
        /// </summary>
        internal static void SetListFullRowSelect(object listView, bool fullRowSelect)
        {
            ((ListView)listView).FullRowSelect = fullRowSelect;
        }


        internal static void SetListGridLines(object listView, bool gridLines)
        {
            ((ListView)listView).GridLines = gridLines;
        }


        internal static void SetToolTipText(object toolTip, object control, object text)
        {
            ((ToolTip)toolTip).SetToolTip((Control)control, (string)text);
        }


        internal static void SetListCompatibleStateImage(object listView, bool useCompatible)
        {
            ((ListView)listView).UseCompatibleStateImageBehavior = useCompatible;
        }


        internal static void SetListViewMode(object listView, System.Windows.Forms.View view)
        {
            ((ListView)listView).View = view;
        }


        /// <summary>
        /// SelectedIndexChanged can fire once for the deselection and again for the new selection,
        /// so the handler may see an empty selection in between.
        /// </summary>
        internal static void AddSelectionChangedHandler(object listView, object handler)
        {
            ((ListView)listView).SelectedIndexChanged += (EventHandler)handler;
        }


        internal static void SetColumnHeaderText(object header, object text)
        {
            ((ColumnHeader)header).Text = (string)text;
        }


        /// <summary>
        /// Besides pixel widths, Windows Forms treats -1 as size-to-longest-item and -2 as
        /// size-to-header.
        /// </summary>
        internal static void SetColumnHeaderWidth(object header, int width)
        {
            ((ColumnHeader)header).Width = width;
        }


        /// <summary>
        /// In Details view Windows keeps the first column left-aligned whatever is set here.
        /// </summary>
        internal static void SetColumnHeaderAlignment(object header, HorizontalAlignment alignment)
        {
            ((ColumnHeader)header).TextAlign = alignment;
        }


        internal static Color MakeColor(int red, int green, int blue)
        {
            // Alpha is fixed at 255, so the color is opaque; each component must lie in 0 to 255
            // or FromArgb throws ArgumentException. For example MakeColor(0, 128, 255) gives an
            // opaque blue.
            return Color.FromArgb(red, green, blue);
        }


        internal static void SetControlForeColor(object control, Color color)
        {
            ((Control)control).ForeColor = color;
        }


        internal static object GetHandCursor()
        {
            return Cursors.Hand;
        }


        internal static void SetControlCursor(object control, object cursor)
        {
            ((Control)control).Cursor = (Cursor)cursor;
        }


        internal static void SetPictureBoxTabIndex(object pictureBox, int tabIndex)
        {
            ((PictureBox)pictureBox).TabIndex = tabIndex;
        }


        internal static void SetPictureBoxTabStop(object pictureBox, bool tabStop)
        {
            ((PictureBox)pictureBox).TabStop = tabStop;
        }


        internal static void AddControlClickHandler(object control, object handler)
        {
            ((Control)control).Click += (EventHandler)handler;
        }


        internal static Color GetBlackColor()
        {
            return Color.Black;
        }


        internal static Color GetDarkOrangeColor()
        {
            return Color.DarkOrange;
        }


        internal static Color GetSeaGreenColor()
        {
            return Color.SeaGreen;
        }


        internal static void SetControlVisible(object control, bool visible)
        {
            ((Control)control).Visible = visible;
        }


        internal static void SetControlMinimumSize(object control, Size size)
        {
            ((Control)control).MinimumSize = size;
        }


        internal static void SetWebBrowserScrollBars(object browser, bool enabled)
        {
            ((WebBrowser)browser).ScrollBarsEnabled = enabled;
        }


        internal static Color GetWhiteColor()
        {
            return Color.White;
        }


        /// <summary>
        /// False keeps the selected text highlighted after focus leaves the box.
        /// </summary>
        internal static void SetTextBoxHideSelection(object textBox, bool hideSelection)
        {
            ((TextBoxBase)textBox).HideSelection = hideSelection;
        }


        internal static void SetTextBoxReadOnly(object textBox, bool readOnly)
        {
            ((TextBoxBase)textBox).ReadOnly = readOnly;
        }


        internal static void AddRichTextLinkClickedHandler(object richTextBox, object handler)
        {
            ((RichTextBox)richTextBox).LinkClicked += (LinkClickedEventHandler)handler;
        }


        internal static void SetButtonVisualStyle(object button, bool useVisualStyle)
        {
            ((ButtonBase)button).UseVisualStyleBackColor = useVisualStyle;
        }


        /// <summary>
        /// CheckedChanged fires whenever Checked actually changes, so a handler wired here before
        /// SetCheckBoxChecked or SetCheckBoxCheckState runs during setup too.
        /// </summary>
        internal static void AddCheckedChangedHandler(object checkBox, object handler)
        {
            ((CheckBox)checkBox).CheckedChanged += (EventHandler)handler;
        }


        internal static void SetTabControlSelectedIndex(object tabControl, int index)
        {
            ((TabControl)tabControl).SelectedIndex = index;
        }


        internal static void SetTabPageLocation(object tabPage, Point location)
        {
            ((TabPage)tabPage).Location = location;
        }


        internal static void SetTabPageTabIndex(object tabPage, int tabIndex)
        {
            ((TabPage)tabPage).TabIndex = tabIndex;
        }


        internal static void SetTabPageVisualStyle(object tabPage, bool useVisualStyle)
        {
            ((TabPage)tabPage).UseVisualStyleBackColor = useVisualStyle;
        }


        /// <summary>
        /// ColumnClick only reports the clicked column index; the list view does no sorting of its
        /// own, so any reordering is left to the handler.
        /// </summary>
        internal static void AddColumnClickHandler(object listView, object handler)
        {
            ((ListView)listView).ColumnClick += (ColumnClickEventHandler)handler;
        }


        internal static Color GetSlateBlueColor()
        {
            return Color.SlateBlue;
        }


        internal static void AddEnterHandler(object control, object handler)
        {
            ((Control)control).Enter += (EventHandler)handler;
        }


        internal static void SetCheckBoxChecked(object checkBox, bool isChecked)
        {
            ((CheckBox)checkBox).Checked = isChecked;
        }


        /// <summary>
        /// Checked and CheckState stay in step: Indeterminate and Checked both read back as Checked
        /// true, Unchecked as false.
        /// </summary>
        internal static void SetCheckBoxCheckState(object checkBox, System.Windows.Forms.CheckState state)
        {
            ((CheckBox)checkBox).CheckState = state;
        }


        /// <summary>
        /// Child controls without a font of their own inherit this one, so setting it on a
        /// container restyles its children.
        /// </summary>
        internal static void SetControlFont(object control, object font)
        {
            ((Control)control).Font = (Font)font;
        }


        internal static Color GetRedColor()
        {
            return Color.Red;
        }


        internal static Color GetMaroonColor()
        {
            return Color.Maroon;
        }


        /// <summary>
        /// Setting a Maximum below Minimum lowers Minimum to match, and Value is clamped into the
        /// new range, so set Maximum and Minimum before SetNumericValue.
        /// </summary>
        internal static void SetNumericMaximum(object numeric, decimal maximum)
        {
            ((NumericUpDown)numeric).Maximum = maximum;
        }


        internal static void SetNumericMinimum(object numeric, decimal minimum)
        {
            ((NumericUpDown)numeric).Minimum = minimum;
        }


        /// <summary>
        /// A value outside Minimum to Maximum throws ArgumentOutOfRangeException unless the control
        /// is between BeginInit and EndInit, which defers the check.
        /// </summary>
        internal static void SetNumericValue(object numeric, decimal value)
        {
            ((NumericUpDown)numeric).Value = value;
        }


        internal static void AddLeaveHandler(object control, object handler)
        {
            ((Control)control).Leave += (EventHandler)handler;
        }


        /// <summary>
        /// Zero lifts the limit to the control's system maximum; a negative value throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        internal static void SetTextBoxMaxLength(object textBox, int maxLength)
        {
            ((TextBoxBase)textBox).MaxLength = maxLength;
        }


        internal static void SetControlPadding(object control, Padding padding)
        {
            ((Control)control).Padding = padding;
        }


        internal static void SetTextBoxMultiline(object textBox, bool multiline)
        {
            ((TextBoxBase)textBox).Multiline = multiline;
        }


        internal static void SetPictureBoxImage(object pictureBox, object image)
        {
            ((PictureBox)pictureBox).Image = (Image)image;
        }


        internal static void SetPictureBoxSizeMode(object pictureBox, System.Windows.Forms.PictureBoxSizeMode sizeMode)
        {
            ((PictureBox)pictureBox).SizeMode = sizeMode;
        }


        internal static void SetNotifyIconContextMenu(object notifyIcon, object menu)
        {
            ((NotifyIcon)notifyIcon).ContextMenuStrip = (ContextMenuStrip)menu;
        }


        internal static void SetNotifyIconIcon(object notifyIcon, object icon)
        {
            ((NotifyIcon)notifyIcon).Icon = (Icon)icon;
        }


        /// <summary>
        /// Under .NET Framework 4.5 text longer than 63 characters throws ArgumentException.
        /// </summary>
        internal static void SetNotifyIconText(object notifyIcon, object text)
        {
            ((NotifyIcon)notifyIcon).Text = (string)text;
        }


        /// <summary>
        /// The tray shows nothing unless an icon has been set through SetNotifyIconIcon as well.
        /// </summary>
        internal static void SetNotifyIconVisible(object notifyIcon, bool visible)
        {
            ((NotifyIcon)notifyIcon).Visible = visible;
        }


        internal static void AddNotifyIconDoubleClickHandler(object notifyIcon, object handler)
        {
            ((NotifyIcon)notifyIcon).MouseDoubleClick += (MouseEventHandler)handler;
        }


        /// <summary>
        /// Replaces the whole image set with the streamed images, so SetImageKeyName must run after
        /// this and use indexes that exist in the new set.
        /// </summary>
        internal static void SetImageListStreamer(object imageList, object stream)
        {
            ((ImageList)imageList).ImageStream = (ImageListStreamer)stream;
        }


        internal static Color GetTransparentColor()
        {
            return Color.Transparent;
        }


        internal static void SetImageListTransparentColor(object imageList, Color color)
        {
            ((ImageList)imageList).TransparentColor = color;
        }


        internal static object GetImageListImages(object imageList)
        {
            return ((ImageList)imageList).Images;
        }


        internal static void SetImageKeyName(object images, int index, object key)
        {
            ((ImageList.ImageCollection)images).SetKeyName(index, (string)key);
        }


        internal static void SetToolTipIcon(object toolTip, ToolTipIcon icon)
        {
            ((ToolTip)toolTip).ToolTipIcon = icon;
        }


        /// <summary>
        /// The interval is in milliseconds and must be greater than zero, or
        /// ArgumentOutOfRangeException is thrown; the timer still needs to be enabled to tick.
        /// </summary>
        internal static void SetTimerInterval(object timer, int interval)
        {
            ((System.Windows.Forms.Timer)timer).Interval = interval;
        }


        internal static void AddTimerTickHandler(object timer, object handler)
        {
            ((System.Windows.Forms.Timer)timer).Tick += (EventHandler)handler;
        }


        /// <summary>
        /// Runtime scaling compares current dimensions against these stored ones: a form stored at
        /// 96 by 96 and shown at 120 DPI under AutoScaleMode.Dpi has its sizes multiplied by 1.25.
        /// </summary>
        internal static void SetContainerAutoScaleDimensions(object container, SizeF dimensions)
        {
            ((ContainerControl)container).AutoScaleDimensions = dimensions;
        }


        internal static void SetContainerAutoScaleMode(object container, AutoScaleMode mode)
        {
            ((ContainerControl)container).AutoScaleMode = mode;
        }


        /// <summary>
        /// Sets the inner area, excluding border and title bar, so the outer size grows by the
        /// frame.
        /// </summary>
        internal static void SetFormClientSize(object form, Size size)
        {
            ((Form)form).ClientSize = size;
        }


        internal static object GetControlsList(object control)
        {
            return ((Control)control).Controls;
        }


        internal static void SetFormIcon(object form, object icon)
        {
            ((Form)form).Icon = (Icon)icon;
        }


        internal static void SetFormMainMenuStrip(object form, object menuStrip)
        {
            ((Form)form).MainMenuStrip = (MenuStrip)menuStrip;
        }


        internal static void SetFormMaximizeBox(object form, bool maximizeBox)
        {
            ((Form)form).MaximizeBox = maximizeBox;
        }


        internal static void SetControlName(object control, object name)
        {
            ((Control)control).Name = (string)name;
        }


        /// <summary>
        /// Takes effect only if set before the form is first shown.
        /// </summary>
        internal static void SetFormStartPosition(object form, FormStartPosition position)
        {
            ((Form)form).StartPosition = position;
        }


        /// <summary>
        /// FormClosing runs before FormClosed and its handler can cancel the close through the
        /// event argument's Cancel property.
        /// </summary>
        internal static void AddFormClosingHandler(object form, object handler)
        {
            ((Form)form).FormClosing += (FormClosingEventHandler)handler;
        }


        internal static void AddFormClosedHandler(object form, object handler)
        {
            ((Form)form).FormClosed += (FormClosedEventHandler)handler;
        }


        internal static void AddFormLoadHandler(object form, object handler)
        {
            ((Form)form).Load += (EventHandler)handler;
        }


        internal static void AddControlSizeChangedHandler(object control, object handler)
        {
            ((Control)control).SizeChanged += (EventHandler)handler;
        }


        /// <summary>
        /// With performLayout true, layout queued while suspended runs now; with false it waits for
        /// a later PerformLayout, which is why RunLayoutOnce can follow.
        /// </summary>
        internal static void ResumeLayoutOnce(object control, bool performLayout)
        {
            ((Control)control).ResumeLayout(performLayout);
        }


        internal static void RunLayoutOnce(object control)
        {
            ((Control)control).PerformLayout();
        }


        /// <summary>
        /// Closes a batch of property setting opened by BeginInit; controls such as NumericUpDown
        /// defer validation until this call.
        /// </summary>
        internal static void EndInitialization(object component)
        {
            ((ISupportInitialize)component).EndInit();
        }


        internal static void ResumeLayoutAgain(object control, bool performLayout)
        {
            ((Control)control).ResumeLayout(performLayout);
        }


        internal static void RunLayoutAgain(object control)
        {
            ((Control)control).PerformLayout();
        }


        internal static void InitializeGlobalState()
        {
            // Runs the static Bootstrapper.EnsureStarted, which takes no arguments and returns nothing.
            Bootstrapper.EnsureStarted();
        }


        internal static int GetCurrentTime()
        {
            return DateUtil.getCurTime();
        }


        internal static object GetCurrentMethod()
        {
            // GetCurrentMethod describes the method that executes the call, which here is this
            // helper.
            return MethodBase.GetCurrentMethod();
        }


        internal static Type GetDeclaringType(object member)
        {
            return ((MemberInfo)member).DeclaringType;
        }


        internal static int AddToArrayList(object list, object item)
        {
            // Returns the zero-based index at which the item was appended; duplicates and null are
            // both accepted.
            return ((ArrayList)list).Add(item);
        }


        /// <summary>
        /// The listener must implement ILoginListener, otherwise the cast throws before
        /// registration.
        /// </summary>
        internal static void RegisterLoginListener(object loginForm, object listener)
        {
            ((LoginForm)loginForm).registerListener((ILoginListener)listener);
        }


        internal static void RegisterCredentials(object key, object sessionId)
        {
            // Both arguments go to the static LoginForm.register in the given order; null passes
            // through the string casts.
            LoginForm.register((string)key, (string)sessionId);
        }


        /// <summary>
        /// Show is modeless and returns at once; the owned form stays above its owner and is
        /// minimised and closed with it.
        /// </summary>
        internal static void ShowOwnedForm(object form, object owner)
        {
            ((Form)form).Show((IWin32Window)owner);
        }


        internal static object GetExceptionMessage(object exception)
        {
            return ((Exception)exception).Message;
        }


        internal static object GetExceptionStackTrace(object exception)
        {
            // StackTrace is null for an exception object that was created but never thrown.
            return ((Exception)exception).StackTrace;
        }


        internal static object ConcatStrings(object first, object second)
        {
            // A null operand adds no characters to the result; only a non-string argument throws,
            // at the cast.
            return (string)first + (string)second;
        }


        internal static object GetHashtableValue(object table, object key)
        {
            // A missing key returns null rather than throwing, so callers cannot tell a missing
            // key from a stored null; a null key throws ArgumentNullException.
            return ((Hashtable)table)[key];
        }


        internal static object GetListViewItems(object listView)
        {
            return ((ListView)listView).Items;
        }


        internal static object GetListViewItemAt(object items, int index)
        {
            // The index must lie in 0 to Count minus one, otherwise ArgumentOutOfRangeException is
            // thrown.
            return ((ListView.ListViewItemCollection)items)[index];
        }


        internal static object GetListViewSubItems(object item)
        {
            // SubItems index 0 is the item's own first-column cell, so the second column is index
            // 1.
            return ((ListViewItem)item).SubItems;
        }


        internal static object GetSubItemAt(object subItems, int index)
        {
            return ((ListViewItem.ListViewSubItemCollection)subItems)[index];
        }


        internal static object GetSubItemTag(object subItem)
        {
            // Tag holds whatever object was attached to the cell and is null if none was set.
            return ((ListViewItem.ListViewSubItem)subItem).Tag;
        }


        internal static bool AreStringsEqual(object first, object second)
        {
            // The string operator compares contents ordinally, not references; two nulls are equal
            // and null never equals a non-null string.
            return (string)first == (string)second;
        }


        internal static void SetSubItemText(object subItem, object text)
        {
            ((ListViewItem.ListViewSubItem)subItem).Text = (string)text;
        }


        internal static int GetListViewItemCount(object items)
        {
            // GetListViewItemCount gives the upper bound for GetListViewItemAt: valid indexes run
            // from 0 to this value minus one.
            return ((ListView.ListViewItemCollection)items).Count;
        }


        internal static object ConcatFourStrings(object first, object second, object third, object fourth)
        {
            // Joined left to right; as in ConcatStrings, any null part contributes nothing.
            return (string)first + (string)second + (string)third + (string)fourth;
        }


        internal static bool IsInvokeRequired(object control)
        {
            // True when the caller runs on a thread other than the one that created the control's
            // handle; such callers should route work through InvokeWithArgs or InvokeDelegate.
            return ((Control)control).InvokeRequired;
        }


        internal static object InvokeWithArgs(object control, object method, object args)
        {
            // Invoke runs the delegate on the control's thread, blocks the caller until it
            // finishes and returns its result; the args array must match the delegate's
            // parameters, and an exception inside it propagates back to the caller.
            return ((Control)control).Invoke((Delegate)method, (object[])args);
        }


        internal static object InvokeDelegate(object control, object method)
        {
            // Same blocking marshal without arguments; it throws InvalidOperationException if the
            // control's handle has not been created yet.
            return ((Control)control).Invoke((Delegate)method);
        }


        /// <summary>
        /// Read from the control's own thread; from other threads check IsInvokeRequired first.
        /// </summary>
        internal static object GetControlText(object control)
        {
            return ((Control)control).Text;
        }


        /// <summary>
        /// Disabling a container also disables every control inside it.
        /// </summary>
        internal static void SetControlEnabled(object control, bool enabled)
        {
            ((Control)control).Enabled = enabled;
        }


        internal static bool IsInvokeRequiredCheck(object control)
        {
            // Same test as IsInvokeRequired, returning the control's InvokeRequired value.
            return ((Control)control).InvokeRequired;
        }
	}
}
