/*
 * Thin static wrappers around Windows Forms, threading, string, collection, file, process and
 * clipboard calls, plus calls into the program's settings, hot-key and other helper classes. Every
 * parameter arrives as object and is cast at the call. A wrongly typed argument therefore fails
 * with InvalidCastException inside the wrapper, and a null one usually fails with
 * NullReferenceException there. NoInlining keeps each helper a separate call frame rather than
 * letting the JIT fold it into its callers. The wrappers keep no state, so any required order
 * comes from the wrapped APIs: a page must load before it is scripted, and MoveNext must be called
 * before Current.
 */
using System;using System.Collections;using System.Collections.Generic;using System.ComponentModel;using System.Drawing;using System.Text;using System.Windows.Forms;
using System.Net.Sockets;
using System.IO;
using System.Threading;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Microsoft.Win32;
using net.zaltaro.common;
using System.Resources;


namespace App
{
	public partial class MainForm : System.Windows.Forms.Form
	{
        /// <summary>
        /// Runs the delegate on the thread that owns the control's handle and blocks until it
        /// returns, passing the array's elements as the delegate's arguments. The delegate's return
        /// value is passed back, and an exception it throws is rethrown here. The control's handle
        /// must already exist.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object InvokeWithArgs2(object control, object method, object args)
        {
            return ((Control)control).Invoke((Delegate)method, (object[])args);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetToolItemVisible(object item, bool visible)
        {
            ((ToolStripItem)item).Visible = visible;
        }
        /// <summary>
        /// With false, Windows Forms no longer checks whether a control is accessed from a thread
        /// other than the one that created it. The property is static, so the choice applies to
        /// every control in the process.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetIllegalCrossThreadCheck(bool check)
        {
            Control.CheckForIllegalCrossThreadCalls = check;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RunDuhAction()
        {
            Config.ConfigKeys.duh();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool AllowUnsafeHeaderParsing()
        {
            return SystemUtil.SetAllowUnsafeHeaderParsing();
        }
        /// <summary>
        /// Section and key are cast to string before the lookup. The result comes back as object,
        /// so callers cast it again, for example before passing it to ParseInt.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ReadIniValue(object section, object key)
        {
            return IniProperties.getValue((string)section, (string)key);
        }
        /// <summary>
        /// Uses int.Parse with the current culture. "42" gives 42, and " 7 " gives 7 because
        /// surrounding white space is allowed. "4.2" or "" throw FormatException, null throws
        /// ArgumentNullException, and "3000000000" throws OverflowException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int ParseInt(object text)
        {
            return int.Parse((string)text);
        }
        /// <summary>
        /// Every int fits exactly in a decimal, so this conversion never loses precision or throws.
        /// DecimalToInt goes the other way.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static decimal IntToDecimal(int value)
        {
            return (decimal)value;
        }
        /// <summary>
        /// The sorter must compare ListViewItem objects. SortListView later orders the rows with
        /// it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetListViewSorter(object listView, object sorter)
        {
            ((ListView)listView).ListViewItemSorter = (IComparer)sorter;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RunDosAction()
        {
            AppActions.dos();
        }
        /// <summary>
        /// UnregisterHotKey passes the same control to HotKeyUtil.removeHotKey.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object RegisterControlHotKey(object control)
        {
            return HotKeyUtil.registerHotKey((Control)control);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void LogItem(object item)
        {
            Logger.Log(item);
        }
        /// <summary>
        /// Width and Height are in pixels and measure the control's whole bounds.
        /// GetControlWidthValue and GetControlHeightValue read the same properties.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetControlWidth(object control)
        {
            return ((Control)control).Width;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetControlHeight(object control)
        {
            return ((Control)control).Height;
        }
        /// <summary>
        /// Thread.Start throws ThreadStateException if the thread was already started, so each
        /// Thread object can be passed here only once. StartWorkerThread makes the same call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void StartThread(object thread)
        {
            ((Thread)thread).Start();
        }
        /// <summary>
        /// FileSystemInfo caches its state, so Exists reflects the file system at the object's
        /// creation or its last Refresh.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool FileOrDirectoryExists(object info)
        {
            return ((FileSystemInfo)info).Exists;
        }
        /// <summary>
        /// For a FileInfo, a missing file is not an error. For a DirectoryInfo, this non-recursive
        /// Delete throws IOException when the directory is not empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DeleteFileSystemEntry(object info)
        {
            ((FileSystemInfo)info).Delete();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void StartWorkerThread(object thread)
        {
            ((Thread)thread).Start();
        }
        /// <summary>
        /// Assigning Url starts navigation and returns before the page has loaded. The document is
        /// ready only once DocumentCompleted fires.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetBrowserUrl(object browser, object url)
        {
            ((WebBrowser)browser).Url = (Uri)url;
        }
        /// <summary>
        /// Replaces every ordinal match: ("a-b-c", "-", "+") gives "a+b+c". An empty oldValue
        /// throws ArgumentException and a null one throws ArgumentNullException. A null newValue
        /// deletes the matches.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ReplaceText(object text, object oldValue, object newValue)
        {
            return ((string)text).Replace((string)oldValue, (string)newValue);
        }
        /// <summary>
        /// Same as InvokeWithArgs2, but for a delegate with no parameters. The calling thread waits
        /// until the UI thread has run it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object InvokeDelegate2(object control, object method)
        {
            return ((Control)control).Invoke((Delegate)method);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetStringLength(object text)
        {
            return ((string)text).Length;
        }
        /// <summary>
        /// TextLength counts the box's characters without building the Text string. Passing it to
        /// SetSelectionStart puts the caret after the last character.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetTextLength(object textBox)
        {
            return ((TextBoxBase)textBox).TextLength;
        }
        /// <summary>
        /// A negative start throws ArgumentOutOfRangeException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetSelectionStart(object textBox, int start)
        {
            ((TextBoxBase)textBox).SelectionStart = start;
        }
        /// <summary>
        /// AppendText adds the text at the end and scrolls to it, leaving the existing content in
        /// place.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AppendTextToBox(object textBox, object text)
        {
            ((TextBoxBase)textBox).AppendText((string)text);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FormatSeconds(int seconds, bool showHours)
        {
            return DateUtil.formatSeconds(seconds, showHours);
        }
        /// <summary>
        /// Indexes a ToolStrip's items by position. An index outside 0 to Count-1 throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetToolStripItemAt(object items, int index)
        {
            return ((ToolStripItemCollection)items)[index];
        }
        /// <summary>
        /// Null parts count as empty strings, so ("a", null, "c") gives "ac". A non-string argument
        /// throws InvalidCastException at the cast.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatThreeStrings(object first, object second, object third)
        {
            return (string)first + (string)second + (string)third;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static System.DateTime GetCurrentDateTime()
        {
            return System.DateTime.Now;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ExitWindows(int mode)
        {
            SystemUtil.DoExitWin(mode);
        }
        /// <summary>
        /// Valid indexes run from 0 to GetArrayListCount minus one. Any other index throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetListItemAt(object list, int index)
        {
            return ((ArrayList)list)[index];
        }
        /// <summary>
        /// Name is null until it is assigned, and a thread's name can be set only once.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetThreadName(object thread)
        {
            return ((Thread)thread).Name;
        }
        /// <summary>
        /// Abort raises ThreadAbortException inside the target thread, which unwinds the thread
        /// through its finally blocks.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AbortThread(object thread)
        {
            ((Thread)thread).Abort();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RunDovAction(object value)
        {
            AppActions.dov(value);
        }
        /// <summary>
        /// Removing an absent key does nothing, while a null key throws ArgumentNullException. A
        /// removal made while the GetHashtableKeys view is being enumerated makes that enumerator
        /// throw on its next MoveNext.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RemoveHashtableKey(object table, object key)
        {
            ((Hashtable)table).Remove(key);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetArrayListCount(object list)
        {
            return ((ArrayList)list).Count;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetEroValue()
        {
            return HttpOptions.ero();
        }
        /// <summary>
        /// Keys is a live view of the table, not a copy, so it reflects later additions and
        /// removals.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetHashtableKeys(object table)
        {
            return ((Hashtable)table).Keys;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetEnumeratorOf(object enumerable)
        {
            return ((IEnumerable)enumerable).GetEnumerator();
        }
        /// <summary>
        /// Current is valid only after MoveEnumeratorNext has returned true. For the non-generic
        /// collections, reading it before the first MoveNext or after MoveNext has returned false
        /// throws InvalidOperationException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetEnumeratorCurrent(object enumerator)
        {
            return ((IEnumerator)enumerator).Current;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RunFrfAction(object connection)
        {
            ((Progress.ConnectionInfo)connection).frf();
        }
        /// <summary>
        /// Returns false once the sequence is exhausted. If the collection has changed since
        /// GetEnumeratorOf, it throws InvalidOperationException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool MoveEnumeratorNext(object enumerator)
        {
            return ((IEnumerator)enumerator).MoveNext();
        }
        /// <summary>
        /// string.Concat(object) returns the value's ToString() result, or an empty string for
        /// null, so any value becomes text.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatObjects(object value)
        {
            return string.Concat(value);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool CheckElc()
        {
            return StatusChecker.elc();
        }
        /// <summary>
        /// The timeout is in milliseconds and must not be negative. A null or empty text throws
        /// ArgumentException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ShowBalloonNotification(object notifyIcon, int timeout, object title, object text, ToolTipIcon icon)
        {
            ((NotifyIcon)notifyIcon).ShowBalloonTip(timeout, (string)title, (string)text, icon);
        }
        /// <summary>
        /// SelectedItems is a live collection that changes as items are selected, deselected or
        /// removed. Calling SetItemSelected(item, false) or RemoveListViewItem inside an index loop
        /// over it shifts the remaining indexes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSelectedItems(object listView)
        {
            return ((ListView)listView).SelectedItems;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetSelectedItemCount(object items)
        {
            return ((ListView.SelectedListViewItemCollection)items).Count;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetItemSelected(object item, bool selected)
        {
            ((ListViewItem)item).Selected = selected;
        }
        /// <summary>
        /// Blocks the calling thread. On the UI thread, the window stops repainting and responding
        /// for the whole interval. Zero only gives up the rest of the time slice.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SleepThread(int milliseconds)
        {
            Thread.Sleep(milliseconds);
        }
        /// <summary>
        /// The box is modal and returns the pressed button as a DialogResult once the user
        /// dismisses it. The owner keeps the box above that window.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static System.Windows.Forms.DialogResult ShowMessageWithOwner(object owner, object text, object caption, MessageBoxButtons buttons)
        {
            return MessageBox.Show((IWin32Window)owner, (string)text, (string)caption, buttons);
        }
        /// <summary>
        /// Column is the zero-based index of the clicked header. With the accessors below, a click
        /// handler can compare it with the sorter's SortColumn, adjust Order and SortColumn, and
        /// then call SortListView, which orders the rows with the comparer set by
        /// SetListViewSorter.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetClickedColumn(object args)
        {
            return ((ColumnClickEventArgs)args).Column;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetSortColumn(object sorter)
        {
            return ((ListColumnSorter)sorter).SortColumn;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static System.Windows.Forms.SortOrder GetSortOrder(object sorter)
        {
            return ((ListColumnSorter)sorter).Order;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetSortOrder(object sorter, System.Windows.Forms.SortOrder order)
        {
            ((ListColumnSorter)sorter).Order = order;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetSortColumn(object sorter, int column)
        {
            ((ListColumnSorter)sorter).SortColumn = column;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SortListView(object listView)
        {
            ((ListView)listView).Sort();
        }
        /// <summary>
        /// Text is the first column, the same value as SubItems[0].
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetItemText(object item, object text)
        {
            ((ListViewItem)item).Text = (string)text;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetFormWindowState(object form, System.Windows.Forms.FormWindowState state)
        {
            ((Form)form).WindowState = state;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void BringControlToFront(object control)
        {
            ((Control)control).BringToFront();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ActivateForm(object form)
        {
            ((Form)form).Activate();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static System.Windows.Forms.FormWindowState GetFormWindowState(object form)
        {
            return ((Form)form).WindowState;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetControlVisible2(object control, bool visible)
        {
            ((Control)control).Visible = visible;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSelectedItemAt(object items, int index)
        {
            return ((ListView.SelectedListViewItemCollection)items)[index];
        }
        /// <summary>
        /// Compares string contents ordinally, not references. Null differs from the empty string,
        /// while two nulls count as equal and give false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsStringNotEqual(object first, object second)
        {
            return (string)first != (string)second;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ClearTextBox(object textBox)
        {
            ((TextBoxBase)textBox).Clear();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetStoredContext(object key)
        {
            return Core.ServiceKeys.GetContext(key);
        }
        /// <summary>
        /// Null elements add nothing, so {"a", null, 3} gives "a3". A null array throws
        /// ArgumentNullException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatObjectArray(object values)
        {
            return string.Concat((object[])values);
        }
        /// <summary>
        /// Searches linearly and removes only the first element that Equals the item. An item that
        /// is not present is ignored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RemoveArrayListItem(object list, object item)
        {
            ((ArrayList)list).Remove(item);
        }
        /// <summary>
        /// Detaches the item from the list but leaves the ListViewItem object intact, so it can be
        /// added again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RemoveListViewItem(object items, object item)
        {
            ((ListView.ListViewItemCollection)items).Remove((ListViewItem)item);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void UnregisterHotKey(object control)
        {
            HotKeyUtil.removeHotKey((Control)control);
        }
        /// <summary>
        /// Value is a decimal that always lies between the control's Minimum and Maximum.
        /// DecimalToInt turns it into an int.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static decimal GetNumericUpDownValue(object numericUpDown)
        {
            return ((NumericUpDown)numericUpDown).Value;
        }
        /// <summary>
        /// The cast drops the fraction toward zero: 3.7 gives 3 and -3.7 gives -3. Values outside
        /// the int range throw OverflowException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int DecimalToInt(decimal value)
        {
            return (int)value;
        }
        /// <summary>
        /// All three arguments are cast to string, so a number must be turned into text before it
        /// is written. ReadIniValue takes the same section and key.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void WriteIniValue(object section, object key, object value)
        {
            IniProperties.setValue((string)section, (string)key, (string)value);
        }
        /// <summary>
        /// Close raises FormClosing, where a handler can cancel it. For a form shown with Show, a
        /// completed close also disposes the form. CloseFormWindow makes the same call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CloseForm(object form)
        {
            ((Form)form).Close();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCurrentProcessObject()
        {
            return Process.GetCurrentProcess();
        }
        /// <summary>
        /// Close frees only this Process object's handle and resources. It does not end the process
        /// itself.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CloseProcess(object process)
        {
            ((Process)process).Close();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RunDouAction()
        {
            AppActions.dou();
        }
        /// <summary>
        /// Environment.Exit ends the process at once with the given exit code, even while other
        /// foreground threads are still running.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ExitApplication(int exitCode)
        {
            Environment.Exit(exitCode);
        }
        /// <summary>
        /// Disposing a control destroys its window handle and disposes its child controls as well.
        /// ReleaseComponent makes the same call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DisposeComponent(object component)
        {
            ((Component)component).Dispose();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CloseFormWindow(object form)
        {
            ((Form)form).Close();
        }
        /// <summary>
        /// EndsWith(string) compares with the current culture, not ordinally. A null suffix throws
        /// ArgumentNullException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool StringEndsWith(object text, object suffix)
        {
            return ((string)text).EndsWith((string)suffix);
        }
        /// <summary>
        /// Start is zero-based: ("abcdef", 2, 3) gives "cde". If start plus length runs past the
        /// end, it throws ArgumentOutOfRangeException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSubstring(object text, int start, int length)
        {
            return ((string)text).Substring(start, length);
        }
        /// <summary>
        /// Blocks until the dialog closes and returns its DialogResult. A form shown this way is
        /// hidden on close, not disposed, so it can be shown again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static System.Windows.Forms.DialogResult ShowFormDialog(object form)
        {
            return ((Form)form).ShowDialog();
        }
        /// <summary>
        /// Removes leading and trailing white space only: "  a b  " gives "a b".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object TrimString(object text)
        {
            return ((string)text).Trim();
        }
        /// <summary>
        /// Suspend halts the thread wherever it is until ResumeThread is called. It throws
        /// ThreadStateException if the thread has not started or has already ended.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SuspendThread(object thread)
        {
            ((Thread)thread).Suspend();
        }
        /// <summary>
        /// ThreadState is a bit-flag value, and a thread can be Suspended and WaitSleepJoin at the
        /// same time. Test for a single state with a bitwise AND rather than ==.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static System.Threading.ThreadState GetThreadState(object thread)
        {
            return ((Thread)thread).ThreadState;
        }
        /// <summary>
        /// Resume throws ThreadStateException unless the thread is suspended.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ResumeThread(object thread)
        {
            ((Thread)thread).Resume();
        }
        /// <summary>
        /// Returns the new ListViewItem, whose text fills column 0. AddSubItem on its SubItems
        /// fills the following columns.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object AddListViewItem(object items, object text)
        {
            return ((ListView.ListViewItemCollection)items).Add((string)text);
        }
        /// <summary>
        /// SubItems already holds the item's own text at index 0. The first subitem added therefore
        /// shows in column 1, the second in column 2.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object AddSubItem(object subItems, object text)
        {
            return ((ListViewItem.ListViewSubItemCollection)subItems).Add((string)text);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetSubItemTag(object subItem, object tag)
        {
            ((ListViewItem.ListViewSubItem)subItem).Tag = tag;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static System.Windows.Forms.DialogResult ShowMessageWithIcon(object owner, object text, object caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show((IWin32Window)owner, (string)text, (string)caption, buttons, icon);
        }
        /// <summary>
        /// Linear search using Equals. It also returns true for a null item if the list holds a
        /// null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool ArrayListContains(object list, object item)
        {
            return ((ArrayList)list).Contains(item);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetItemBackColor(object item, System.Drawing.Color color)
        {
            ((ListViewItem)item).BackColor = color;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static System.Drawing.Color GetCyanColor()
        {
            return Color.Cyan;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetStoredContextAt(object key, int index)
        {
            return Core.ServiceKeys.GetContextAt(key, index);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static System.Windows.Forms.DialogResult ShowMessage(object text)
        {
            return MessageBox.Show((string)text);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static System.Windows.Forms.DialogResult ShowMessageWithOwnerText(object owner, object text)
        {
            return MessageBox.Show((IWin32Window)owner, (string)text);
        }
        /// <summary>
        /// Visible reads false whenever a parent is hidden, even if this control's own Visible was
        /// set to true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsControlVisible(object control)
        {
            return ((Control)control).Visible;
        }
        /// <summary>
        /// Makes the same assignment as SetFormWindowState.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetFormState(object form, System.Windows.Forms.FormWindowState state)
        {
            ((Form)form).WindowState = state;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ActivateWindow(object form)
        {
            ((Form)form).Activate();
        }
        /// <summary>
        /// TopMost keeps the form above all non-topmost windows of every application.
        /// SetWindowTopMost makes the same assignment.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetFormTopMost(object form, bool topMost)
        {
            ((Form)form).TopMost = topMost;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void BringControlForward(object control)
        {
            ((Control)control).BringToFront();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static System.Drawing.Color GetBlueColor()
        {
            return Color.Blue;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetToolItemForeColor(object item, System.Drawing.Color color)
        {
            ((ToolStripItem)item).ForeColor = color;
        }
        /// <summary>
        /// On .NET Framework, Process.Start(string) goes through the shell, so a document path or
        /// web address opens in its associated program. It returns null when no new process is
        /// started.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object StartProcess(object fileName)
        {
            return Process.Start((string)fileName);
        }
        /// <summary>
        /// Clipboard calls need the calling thread to run in single-threaded apartment mode.
        /// Otherwise they throw ThreadStateException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ClearClipboard()
        {
            Clipboard.Clear();
        }
        /// <summary>
        /// A null or empty text throws ArgumentNullException. The clipboard content is replaced,
        /// not added to.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetClipboardText(object text)
        {
            Clipboard.SetText((string)text);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RegisterLogin(object key, object sessionId)
        {
            net.zaltaro.common.ui.MultiLoginForm.register((string)key, (string)sessionId);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RegisterMultiLoginListener(object loginForm, object listener)
        {
            ((net.zaltaro.common.ui.MultiLoginForm)loginForm).registerListener((net.zaltaro.common.ui.ILoginListener)listener);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetWindowTopMost(object form, bool topMost)
        {
            ((Form)form).TopMost = topMost;
        }
        /// <summary>
        /// Show has the same effect as setting Visible to true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ShowControl(object control)
        {
            ((Control)control).Show();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetControlWidth(object control, int width)
        {
            ((Control)control).Width = width;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetControlHeight(object control, int height)
        {
            ((Control)control).Height = height;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetControlWidthValue(object control)
        {
            return ((Control)control).Width;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetControlHeightValue(object control)
        {
            return ((Control)control).Height;
        }
        /// <summary>
        /// Makes the same assignment as SetControlHeight.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetControlHeightOnly(object control, int height)
        {
            ((Control)control).Height = height;
        }
        /// <summary>
        /// A Windows Forms Timer raises Tick on the UI thread through the message loop, so its
        /// handlers may update controls directly. Setting false stops further ticks.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetTimerEnabled(object timer, bool enabled)
        {
            ((System.Windows.Forms.Timer)timer).Enabled = enabled;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetErpValue()
        {
            return HttpOptions.erp();
        }
        /// <summary>
        /// Navigate starts loading and returns at once. Navigating fires first and can cancel the
        /// load, and DocumentCompleted fires once the page has loaded.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void NavigateBrowser(object browser, object url)
        {
            ((WebBrowser)browser).Navigate((string)url);
        }
        /// <summary>
        /// In a Navigating handler, true stops the navigation whose target GetNavigatingUrl
        /// reports. In a FormClosing handler, it keeps the form open.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetEventCancel(object args, bool cancel)
        {
            ((CancelEventArgs)args).Cancel = cancel;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetLinkText(object args)
        {
            return ((LinkClickedEventArgs)args).LinkText;
        }
        /// <summary>
        /// Handlers added with += accumulate, so adding the same handler twice makes it run twice
        /// for each event.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddBrowserNavigatingHandler(object browser, object handler)
        {
            ((WebBrowser)browser).Navigating += (WebBrowserNavigatingEventHandler)handler;
        }
        /// <summary>
        /// DocumentCompleted can fire once for each frame of a page, so a handler may run several
        /// times for one navigation.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddDocumentCompletedHandler(object browser, object handler)
        {
            ((WebBrowser)browser).DocumentCompleted += (WebBrowserDocumentCompletedEventHandler)handler;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetNavigatingUrl(object args)
        {
            return ((WebBrowserNavigatingEventArgs)args).Url;
        }
        /// <summary>
        /// Culture-sensitive search that returns the zero-based start, -1 when the value is absent
        /// and 0 for an empty value. For example, ("abcabc", "ca") gives 2.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int IndexOfString(object text, object value)
        {
            return ((string)text).IndexOf((string)value);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ReleaseComponent(object component)
        {
            ((Component)component).Dispose();
        }
        /// <summary>
        /// Detaches the control from its parent without disposing it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RemoveChildControl(object controls, object control)
        {
            ((Control.ControlCollection)controls).Remove((Control)control);
        }
        /// <summary>
        /// Document is null until a page has loaded. The steps GetDomDocument, GetHtmlParentWindow
        /// and ExecuteScript follow on from the object it returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetBrowserDocument(object browser)
        {
            return ((WebBrowser)browser).Document;
        }
        /// <summary>
        /// DomDocument is the underlying MSHTML COM object, which GetHtmlParentWindow casts to
        /// IHTMLDocument2.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDomDocument(object document)
        {
            return ((System.Windows.Forms.HtmlDocument)document).DomDocument;
        }
        /// <summary>
        /// parentWindow is the page's script window, the object in which ExecuteScript runs code.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetHtmlParentWindow(object document)
        {
            return ((mshtml.IHTMLDocument2)document).parentWindow;
        }
        /// <summary>
        /// execScript runs the code in the page's global scope using the named script language,
        /// such as "JavaScript".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ExecuteScript(object window, object code, object language)
        {
            return ((mshtml.IHTMLWindow2)window).execScript((string)code, (string)language);
        }
	}
}
