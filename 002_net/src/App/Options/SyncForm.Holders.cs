/*
 * SyncForm nests small holder classes, each with one public field that refers to a Windows Forms
 * control, a tool strip item or a list view cell, plus one instance method that reads or writes a
 * single property of that target. The instance methods have the same shapes as the private
 * delegates: a bool argument, a string argument, or a string return. That lets a holder's method
 * be passed wherever one of those delegates is expected. Each holder constructor first calls
 * EnsureInitialized, which calls Bootstrapper.EnsureStarted, and then passes the new instance to a static
 * method. The remaining static helpers take object-typed targets and cast them to the concrete
 * Windows Forms type, so a target of the wrong type throws InvalidCastException at the cast.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

namespace App.Options
{
    public partial class SyncForm : Form
    {
        /// <summary>
        /// Same shape as SetEnabled and SetVisible on the control holders: takes a bool and returns
        /// nothing.
        /// </summary>
        private delegate void ControlState(bool value);

        /// <summary>
        /// Same shape as the SetText methods of ControlContext, ItemContext and SubItemContext.
        /// </summary>
        private delegate void ItemState(string text);

        /// <summary>
        /// Same shape as ControlRef.GetText: no arguments, returns a string.
        /// </summary>
        private delegate string GetTextHandler();

        /// <summary>
        /// Holds a Control and writes its Text through SetText, so the write can be passed around
        /// as an ItemState-shaped call.
        /// </summary>
        private sealed class ControlContext
        {
            /// <summary>
            /// The constructor does not assign this field. SetText casts it to Control and
            /// then sets Text, so a null here throws NullReferenceException.
            /// </summary>
            public Control control;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public ControlContext(
                    )
            {
                // Runs the bootstrap call before the instance is handed to dgr. Every holder
                // constructor in SyncForm uses this same order.
                EnsureInitialized();
                dgr(this);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void SetText(
                    string text
                    )
            {
                // Goes through the static helper with object-typed arguments, so the string is
                // cast back to string inside it.
                SetControlText(control, text);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void EnsureInitialized(
                    )
            {
                Bootstrapper.EnsureStarted();
            }

            /// <summary>
            /// Returns the constant true and reads no state.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool AlwaysTrue(
                    )
            {
                return true;
            }

            /// <summary>
            /// Returns the constant false and reads no state.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool AlwaysFalse(
                    )
            {
                return false;
            }

            /// <summary>
            /// Both casts happen before the assignment: a non-Control target or a non-string value
            /// throws InvalidCastException, and no property is changed.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void SetControlText(
                    object target,
                    object value
                    )
            {
                ((Control)target).Text = (string)value;
            }
        }

        /// <summary>
        /// Reads a Control's Text through GetText. This matches GetTextHandler, so the read can be
        /// handed out as a delegate.
        /// </summary>
        private sealed class ControlRef
        {
            /// <summary>
            /// Must refer to a Control before GetText is called; the constructor leaves it
            /// unassigned.
            /// </summary>
            public Control control;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public ControlRef(
                    )
            {
                EnsureInitialized();
                dgx(this);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public string GetText(
                    )
            {
                // GetControlText returns Control.Text typed as object. Casting it back to string
                // always succeeds because Text is a string property.
                return (string)GetControlText(control);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void EnsureInitialized(
                    )
            {
                Bootstrapper.EnsureStarted();
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool AlwaysTrue(
                    )
            {
                return true;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool AlwaysFalse(
                    )
            {
                return false;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object GetControlText(
                    object target
                    )
            {
                // Reads the current Text of the control. The return value is boxed as object, and
                // GetText unboxes it.
                return ((Control)target).Text;
            }
        }

        /// <summary>
        /// Holds a Control and switches its Enabled property through SetEnabled, which matches
        /// ControlState.
        /// </summary>
        private sealed class ControlBinding
        {
            public Control control;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public ControlBinding(
                    )
            {
                EnsureInitialized();
                dhd(this);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void SetEnabled(
                    bool enabled
                    )
            {
                // Passes the argument straight to the static setter, so true enables the control
                // and false disables it.
                SetControlEnabled(control, enabled);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void EnsureInitialized(
                    )
            {
                Bootstrapper.EnsureStarted();
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool AlwaysTrue(
                    )
            {
                return true;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool AlwaysFalse(
                    )
            {
                return false;
            }

            /// <summary>
            /// Casts the target to Control. A disabled control stays visible but stops taking user
            /// input.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void SetControlEnabled(
                    object target,
                    bool value
                    )
            {
                ((Control)target).Enabled = value;
            }
        }

        /// <summary>
        /// Holds a Control and shows or hides it through SetVisible, which also matches
        /// ControlState.
        /// </summary>
        private sealed class ControlTarget
        {
            public Control control;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public ControlTarget(
                    )
            {
                EnsureInitialized();
                dhj(this);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void SetVisible(
                    bool visible
                    )
            {
                // Forwards the argument unchanged: SetVisible(false) hides the control,
                // SetVisible(true) shows it.
                SetControlVisible(control, visible);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void EnsureInitialized(
                    )
            {
                Bootstrapper.EnsureStarted();
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool AlwaysTrue(
                    )
            {
                return true;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool AlwaysFalse(
                    )
            {
                return false;
            }

            /// <summary>
            /// Sets Control.Visible after casting the object target; a non-Control target throws
            /// InvalidCastException.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void SetControlVisible(
                    object target,
                    bool value
                    )
            {
                ((Control)target).Visible = value;
            }
        }

        /// <summary>
        /// ToolStripItem does not derive from Control, so this holder has its own setter that casts
        /// to ToolStripItem instead of reusing SetControlText.
        /// </summary>
        private sealed class ItemContext
        {
            /// <summary>
            /// Menu or tool strip entry whose Text is written. The constructor does not assign it.
            /// </summary>
            public System.Windows.Forms.ToolStripItem control;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public ItemContext(
                    )
            {
                EnsureInitialized();
                dhp(this);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void SetText(
                    string text
                    )
            {
                SetToolItemText(control, text);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void EnsureInitialized(
                    )
            {
                Bootstrapper.EnsureStarted();
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool AlwaysTrue(
                    )
            {
                return true;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool AlwaysFalse(
                    )
            {
                return false;
            }

            /// <summary>
            /// Casts the target to ToolStripItem and the value to string before setting Text.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void SetToolItemText(
                    object target,
                    object value
                    )
            {
                ((System.Windows.Forms.ToolStripItem)target).Text = (string)value;
            }
        }

        /// <summary>
        /// Holder for a ToolStripItem together with a public bool; it hides or shows menu or tool
        /// strip entries.
        /// </summary>
        private sealed class ItemVisibility
        {
            public System.Windows.Forms.ToolStripItem control;

            public bool visible;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public ItemVisibility(
                    )
            {
                EnsureInitialized();
                dhv(this);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void SetVisible(
                    bool value
                    )
            {
                SetToolItemVisible(control, visible);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void EnsureInitialized(
                    )
            {
                Bootstrapper.EnsureStarted();
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool AlwaysTrue(
                    )
            {
                return true;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool AlwaysFalse(
                    )
            {
                return false;
            }

            /// <summary>
            /// Casts the target to ToolStripItem and sets Visible, the same way SetControlVisible
            /// does for controls.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void SetToolItemVisible(
                    object target,
                    bool value
                    )
            {
                ((System.Windows.Forms.ToolStripItem)target).Visible = value;
            }
        }

        /// <summary>
        /// Holds a ListViewSubItem, which is a single cell in a ListView row, and rewrites its text
        /// through SetText.
        /// </summary>
        private sealed class SubItemContext
        {
            /// <summary>
            /// The cell to write. The constructor does not assign it, so it must be set before
            /// SetText is called.
            /// </summary>
            public System.Windows.Forms.ListViewItem.ListViewSubItem control;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public SubItemContext(
                    )
            {
                EnsureInitialized();
                dib(this);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void SetText(
                    string text
                    )
            {
                // Goes through the static helper, which casts the object target back to
                // ListViewSubItem.
                SetSubItemText(control, text);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void EnsureInitialized(
                    )
            {
                Bootstrapper.EnsureStarted();
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool AlwaysTrue(
                    )
            {
                return true;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool AlwaysFalse(
                    )
            {
                return false;
            }

            /// <summary>
            /// Sets the cell's Text. Both casts must succeed before the assignment happens.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void SetSubItemText(
                    object target,
                    object value
                    )
            {
                ((System.Windows.Forms.ListViewItem.ListViewSubItem)target).Text = (string)value;
            }
        }

        /// <summary>
        /// Casts to Control, so this works for the form itself and for any child control.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetForeColor(
                object target,
                Color value
                )
        {
            ((Control)target).ForeColor = value;
        }

        /// <summary>
        /// Casts to ContainerControl, which Form derives from. This value works with
        /// SetAutoScaleMode: together they decide how the layout is scaled when the screen font or
        /// DPI differs from the stored dimensions.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static
                void SetAutoScaleDimensions(
                        object target,
                        SizeF value
                        )
        {
            ((ContainerControl)target).AutoScaleDimensions = value;
        }

        /// <summary>
        /// Sets the scaling mode, for example Font or Dpi, that AutoScaleDimensions is measured in.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetAutoScaleMode(
                object target,
                AutoScaleMode value
                )
        {
            ((ContainerControl)target).AutoScaleMode = value;
        }

        /// <summary>
        /// ClientSize is the inner area of the form, not counting the border and title bar.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetClientSize(
                object target,
                Size value
                )
        {
            ((Form)target).ClientSize = value;
        }

        /// <summary>
        /// Returns the Control.ControlCollection boxed as object. A caller must cast it back before
        /// adding or removing child controls.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static
                object GetControls(
                        object target
                        )
        {
            // The collection is live: changes made through it change the control's children right
            // away.
            return ((Control)target).Controls;
        }

        /// <summary>
        /// Casts to Form; a target that is only a Control throws InvalidCastException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetFormBorderStyle(
                object target,
                FormBorderStyle value
                )
        {
            ((Form)target).FormBorderStyle = value;
        }

        /// <summary>
        /// Looks up a named resource through the given ResourceManager. GetObject returns null when
        /// no resource has that name, and that null then reaches whatever consumes the result, such
        /// as SetIcon.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static
                object GetResourceObject(
                        object target,
                        object name
                        )
        {
            // The name is cast to string first, so a non-string name throws InvalidCastException
            // before any lookup is made.
            return ((ResourceManager)target).GetObject((string)name);
        }

        /// <summary>
        /// Casts the value to Icon. An object of any other type throws InvalidCastException and
        /// leaves the current icon unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetIcon(
                object target,
                object value
                )
        {
            ((Form)target).Icon = (Icon)value;
        }

        /// <summary>
        /// false turns off the form's maximize button.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetMaximizeBox(
                object target,
                bool value
                )
        {
            ((Form)target).MaximizeBox = value;
        }

        /// <summary>
        /// Sets the control's Name, which identifies the control and is separate from the text it
        /// shows.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetControlName(
                object target,
                object value
                )
        {
            ((Control)target).Name = (string)value;
        }

        /// <summary>
        /// Form.StartPosition only takes effect if it is set before the form is first shown.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetStartPosition(
                object target,
                FormStartPosition value
                )
        {
            ((Form)target).StartPosition = value;
        }

        /// <summary>
        /// Each call adds one more subscription, so registering the same handler twice makes it run
        /// twice when the form closes.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void AddFormClosedHandler(
                object target,
                object handler
                )
        {
            ((Form)target).FormClosed += (FormClosedEventHandler)handler;
        }

        /// <summary>
        /// Like AddFormClosedHandler, every call adds a subscription; the handler runs when the
        /// form loads, before it is first displayed.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void AddLoadHandler(
                object target,
                object handler
                )
        {
            ((Form)target).Load += (EventHandler)handler;
        }

        /// <summary>
        /// Calls Control.ResumeLayout: true applies any pending layout right away, and false only
        /// lifts the suspension.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void ResumeControlLayout(
                object target,
                bool value
                )
        {
            ((Control)target).ResumeLayout(value);
        }

        /// <summary>
        /// Forces a layout pass on the control and its children at once.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void PerformControlLayout(
                object target
                )
        {
            ((Control)target).PerformLayout();
        }

        /// <summary>
        /// The target must implement ISupportInitialize. EndInit ends a BeginInit phase, letting
        /// the component apply the property values batched since then.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void EndComponentInit(
                object target
                )
        {
            ((ISupportInitialize)target).EndInit();
        }

        /// <summary>
        /// Makes the same ResumeLayout(bool) call as ResumeControlLayout.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void ResumeControlLayoutDeferred(
                object target,
                bool value
                )
        {
            ((Control)target).ResumeLayout(value);
        }
    }
}
