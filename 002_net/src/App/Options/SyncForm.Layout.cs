/*
 * SyncForm's fields, constructor and layout (an account combo, a target, a range, a check box, a
 * run-alone control and four status texts per side, and the start control), the handlers that
 * mark a side ready and run one side alone, the step names RunSyncSteps calls joined to
 * SyncPrimary and SyncSecondary, the helpers no MainForm wrapper provides, and the remote helpers,
 * each forwarding to one AmfRemotingClient call.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using App.Remoting;
using FluorineFx;

namespace App.Options
{
    public partial class SyncForm : Form
    {
        private Button startButton, primaryRunButton, secondaryRunButton;
        private ComboBox primaryAccountCombo, secondaryAccountCombo;
        private NumericUpDown primaryTarget, primaryRangeStart, primaryRangeEnd, secondaryTarget, secondaryRangeStart, secondaryRangeEnd;
        private CheckBox applyFlagPrimary, applyFlagSecondary;
        private Label primaryStatus, primaryStatus2, primaryStatus3, primaryStatus4, secondaryStatus, secondaryStatus2, secondaryStatus3, secondaryStatus4;
        // Each side is ready to run once its account is chosen.
        private bool primaryReady, secondaryReady;
        // The chosen account keys; empty until chosen, so a side run alone finds no other context rather than a null key.
        private string primarySession = "", secondarySession = "";

        public SyncForm()
        {
            SuspendLayout();
            SetAutoScaleDimensions(this, new SizeF(6F, 12F));
            SetAutoScaleMode(this, AutoScaleMode.Font);
            SetClientSize(this, new Size(570, 300));
            SetFormBorderStyle(this, FormBorderStyle.FixedDialog);
            SetMaximizeBox(this, false);
            SetStartPosition(this, FormStartPosition.CenterParent);
            SetControlName(this, nameof(SyncForm));
            Text = "Sync";
            AddSide(10, "Primary", "primaryAccountCombo primaryTarget primaryRangeStart primaryRangeEnd applyFlagPrimary primaryRunButton primaryStatus primaryStatus2 primaryStatus3 primaryStatus4",
                out primaryAccountCombo, out primaryTarget, out primaryRangeStart, out primaryRangeEnd, out applyFlagPrimary, out primaryRunButton, out primaryStatus, out primaryStatus2, out primaryStatus3, out primaryStatus4);
            AddSide(290, "Secondary", "secondaryAccountCombo secondaryTarget secondaryRangeStart secondaryRangeEnd applyFlagSecondary secondaryRunButton secondaryStatus secondaryStatus2 secondaryStatus3 secondaryStatus4",
                out secondaryAccountCombo, out secondaryTarget, out secondaryRangeStart, out secondaryRangeEnd, out applyFlagSecondary, out secondaryRunButton, out secondaryStatus, out secondaryStatus2, out secondaryStatus3, out secondaryStatus4);
            startButton = Put(this, new Button(), nameof(startButton), 10, 265, 100, "Start");
            AddControlClickHandler(startButton, new EventHandler(OnStartClick));
            primaryAccountCombo.SelectedIndexChanged += (sender, e) => { primaryReady = true; primarySession = GetSelectedComboItem(primaryAccountCombo).ToString(); };
            secondaryAccountCombo.SelectedIndexChanged += (sender, e) => { secondaryReady = true; secondarySession = GetSelectedComboItem(secondaryAccountCombo).ToString(); };
            AddControlClickHandler(primaryRunButton, new EventHandler((sender, e) => RunAlone(primaryRunButton, SyncPrimary)));
            AddControlClickHandler(secondaryRunButton, new EventHandler((sender, e) => RunAlone(secondaryRunButton, SyncSecondary)));
            ResumeControlLayout(this, false);
            PerformControlLayout(this);
        }

        // One side's group: the account combo listing the logged-in accounts, the target, the range, the check box, the run-alone control and four status texts.
        private void AddSide(int x, string caption, string names, out ComboBox account, out NumericUpDown target, out NumericUpDown low, out NumericUpDown high,
            out CheckBox flag, out Button runAlone, out Label status, out Label second, out Label third, out Label fourth)
        {
            string[] name = names.Split(' ');
            GroupBox box = Put(this, new GroupBox(), caption, x, 10, 270, caption);
            SetControlHeight(box, 245);
            account = Put(box, new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList }, name[0], 10, 20, 250, null);
            foreach (object key in Core.ServiceKeys.AccountKeys)
                account.Items.Add(key);
            Put(box, new Label(), null, 10, 53, 60, "Target");
            target = Put(box, Numeric(), name[1], 70, 50, 90, null);
            Put(box, new Label(), null, 10, 83, 60, "Range");
            low = Put(box, Numeric(), name[2], 70, 80, 90, null);
            high = Put(box, Numeric(), name[3], 170, 80, 90, null);
            flag = Put(box, new CheckBox(), name[4], 10, 110, 150, "Load block");
            runAlone = Put(box, new Button(), name[5], 170, 108, 90, "Run");
            status = Put(box, new Label(), name[6], 10, 145, 250, null);
            second = Put(box, new Label(), name[7], 10, 170, 250, null);
            third = Put(box, new Label(), name[8], 10, 195, 250, null);
            fourth = Put(box, new Label(), name[9], 10, 220, 250, null);
        }

        private static NumericUpDown Numeric()
        {
            NumericUpDown numeric = new NumericUpDown();
            ((ISupportInitialize) numeric).BeginInit();
            SetNumericMaximum(numeric, 1000000);
            EndComponentInit(numeric);
            return numeric;
        }

        private static T Put<T>(Control parent, T control, string name, int x, int y, int width, string text) where T : Control
        {
            SetControlName(control, name ?? "");
            control.Location = new Point(x, y);
            SetControlWidth(control, width);
            if (text != null)
                SetControlText(control, text);
            AddChildControl(GetChildControls(parent), control);
            return control;
        }

        // Runs one side's step alone and interactively on a worker thread; the step enables the control again when it ends.
        private void RunAlone(Control control, Func<object, bool> step)
        {
            SetControlEnabled(control, false);
            StartThread(new Thread(() => step(true)));
        }

        // The other steps RunSyncSteps names run SyncPrimary or SyncSecondary, for the session their name gives.
        private bool SyncPrimary2(object state) { return SyncPrimary(state); }
        private bool RunPrimary(object state) { return SyncPrimary(state); }
        private bool RunFirstSync() { return SyncPrimary(false); }
        private bool SyncSecondary2(object state) { return SyncSecondary(state); }
        private bool RunSecondary(object state) { return SyncSecondary(state); }
        private bool RunSecondSync() { return SyncSecondary(false); }
        // These two name both sessions: both run, and they succeed only if both do.
        private bool RunSync(object state) { return SyncPrimary(state) & SyncSecondary(state); }
        private bool SyncCopy(object state) { return SyncPrimary(state) & SyncSecondary(state); }

        // The holders' constructors hand each new instance to these, which do nothing with it: a
        // holder's target field is public and set by whoever uses it.
        private static void dgr(object holder) { }
        private static void dgx(object holder) { }
        private static void dhd(object holder) { }
        private static void dhj(object holder) { }
        private static void dhp(object holder) { }
        private static void dhv(object holder) { }
        private static void dib(object holder) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetControlText(object target, object value)
        {
            ControlContext.SetControlText(target, value);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSelectedComboItem(object comboBox)
        {
            return ((ComboBox) comboBox).SelectedItem;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsCheckBoxChecked(object checkBox)
        {
            return ((CheckBox) checkBox).Checked;
        }
        /// <summary>
        /// The record a step works on: the first of the account's items whose level lies within
        /// the range, or null when none does.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FindRecordInRange(object context, object connection, int rangeStart, int rangeEnd)
        {
            foreach (Pages.ItemRecord item in ((Core.RequestContext) context).Items)
                if (item.Level >= rangeStart && item.Level <= rangeEnd)
                    return item;
            return null;
        }
        /// <summary>
        /// The calls return null on any failure; a failed LoadBlock throws, so that it ends the step.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object LoadBlock(object session, int userId, int recordId)
        {
            return AmfRemotingClient.ExecuteAmfCallSimple(session, userId, recordId) ?? throw new InvalidOperationException();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object LoadBlockWithSize(object session, int userId, int recordId, int size)
        {
            return AmfRemotingClient.SendAmfRequestWithCount(session, userId, recordId, size);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ReadRecord(object session, int userId, int key, int recordId, object text, object distribution)
        {
            return AmfRemotingClient.SendAmfRequest(session, userId, key, recordId, text, distribution);
        }
        /// <summary>
        /// The same call as ReadRecord, the tag taking the text's place.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ReadRecordWithTag(object session, int userId, int recordId, object tag, int key, object distribution)
        {
            return AmfRemotingClient.SendAmfRequest(session, userId, key, recordId, tag, distribution);
        }
    }
}
