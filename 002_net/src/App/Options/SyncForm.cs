/*
 * Runs a two-account sync on a worker thread from a Windows Forms dialog. OnStartClick checks two
 * form flags, resets the status controls and reads the two session keys from combo boxes. It then
 * starts RunSyncSteps, which calls a chain of bool-returning steps and stops at the first false.
 * SyncPrimary and SyncPrimary's mirror SyncSecondary do the same work for one session each: wait
 * out the longest remaining timer, fetch a record by a numeric range, send a three-way split of a
 * target total for the main entry and every batch, and then confirm each sum matches. The two
 * session fields are shared by every step and must be set before the thread starts.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using FluorineFx;

namespace App.Options
{
    public partial class SyncForm : Form
    {
        /// <summary>
        /// Runs on the UI thread. On success it leaves startButton disabled; the steps or the
        /// finally block of RunSyncSteps enable it again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] private void OnStartClick(object sender, EventArgs e) {
            try
            {
                // The run goes ahead only when both primaryReady and secondaryReady are true. If either is
                // false, a message is shown and nothing is disabled.
                if (!primaryReady || !secondaryReady)
                {
                    ShowMessage(Resources.StringTable.GetString(80542));
                    return;
                }
                // Disables the start control first, then resets the status texts of both account
                // panels before any work begins.
                SetControlEnabled(startButton, false); SetControlText(primaryStatus, Resources.StringTable.GetString(80568)); SetControlText(primaryStatus2, Resources.StringTable.GetString(80578)); SetControlText(primaryStatus3, Resources.StringTable.GetString(80588));
                SetControlText(primaryStatus4, Resources.StringTable.GetString(80598)); SetControlText(secondaryStatus, Resources.StringTable.GetString(80608)); SetControlText(secondaryStatus2, Resources.StringTable.GetString(80618)); SetControlText(secondaryStatus3, Resources.StringTable.GetString(80628)); SetControlText(secondaryStatus4, Resources.StringTable.GetString(80638));
                // The selected combo items become the session keys that every later step uses for
                // lookups. If a combo has no selection, the ToString call throws and lands in the
                // catch below.
                primarySession = GetSelectedComboItem(primaryAccountCombo).ToString();
                secondarySession = GetSelectedComboItem(secondaryAccountCombo).ToString();

                // The two accounts must differ. Choosing the same key twice shows a message,
                // enables the start control again and returns before any thread is created.
                if (AreStringsEqual(primarySession, secondarySession))
                {
                    ShowMessage(Resources.StringTable.GetString(80648));
                    try
                    {
                        SetControlEnabled((Control) startButton, true);
                    }
                    catch
                    {}
                    return;
                }
            }
            catch
            {
                ShowMessage(Resources.StringTable.GetString(80674));
                SetControlEnabled(startButton, true);
                return;
            }
            // The work runs on its own thread, so the long sleeps in the sync steps do not block
            // the form.
            StartThread(new Thread(RunSyncSteps));
        }
        /// <summary>
        /// Calls each step in a fixed order. Each step gets a boxed false, so a step that fails
        /// inside its work path enables startButton, rethrows into its own outer catch and
        /// returns false, which ends the chain here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] private void RunSyncSteps()
        {
            try
            {
                bool ok;
                // A false result from any step ends the method at once. The later steps and the
                // two final calls run only if every earlier step returned true.
                ok = SyncPrimary(false);

                if (!ok)
                    return;
                ok = SyncSecondary(false);

                if (!ok)
                    return;
                ok = RunSync(false);

                if (!ok)
                    return;
                ok = SyncPrimary2(false);

                if (!ok)
                    return;
                ok = SyncCopy(false);

                if (!ok)
                    return;
                ok = SyncSecondary2(false);

                if (!ok)
                    return;
                ok = RunPrimary(false);

                if (!ok)
                    return;
                ok = RunSecondary(false);

                if (!ok)
                    return;
                // These two run only after all eight checked steps return true. Their results are
                // not checked.
                RunFirstSync();
                RunSecondSync();
            }
            catch
            {
                ShowMessage(Resources.StringTable.GetString(80692));
            }
            finally
            {
                // Runs after success, an early return or an exception, so the start control is
                // always enabled again when the thread ends.
                try
                {
                    SetControlEnabled((Control) startButton, true);
                }
                catch
                {}
            }
        }
        /// <summary>
        /// Syncs the primary session. It returns true only when the main entry and every entry in
        /// context.PendingBatches sum to the target read from primaryTarget. Progress and errors are written
        /// to primaryStatus.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] private bool SyncPrimary(object state)
        {
            // The state must be a boxed bool, or this cast throws outside every try block. When
            // true, primaryRunButton is enabled on each exit; when false, errors are rethrown after
            // startButton is enabled.
            bool interactive = (bool) state;

            try
            {
                SetControlText((Control) primaryStatus, Resources.StringTable.GetString(80712)); Core.RequestContext context = (Core.RequestContext) GetStoredContext(primarySession);
                Core.RequestContext otherContext = (Core.RequestContext) GetStoredContext(secondarySession); Progress.ConnectionInfo connection =
                    (Progress.ConnectionInfo) GetHashtableValue(Core.ServiceKeys.Connections, primarySession);

                // Clears connection.flx before any request is made on this connection.
                if (connection.flx)
                    connection.flx = false;
                // The target total each formation must reach. It is also split three ways for the
                // requests below.
                int targetTotal = DecimalToInt(GetNumericUpDownValue(primaryTarget));
                string otherName = "";

                try
                {
                    otherName = "" + otherContext.UserId;
                }
                catch
                {}
                // Wait time is the largest value of RemainingSeconds minus the seconds passed since
                // context.LoginTime, across context.CurrentItem and each batch's Item. Negative remainders are
                // ignored. For example, RemainingSeconds 100 with 40 seconds passed gives 60.
                int waitSeconds = 0;

                if (context.CurrentItem != null)
                    if (((Pages.ItemRecord) context.CurrentItem).RemainingSeconds - (GetCurrentTime() - context.LoginTime) >= 0)
                        if (waitSeconds < ((Pages.ItemRecord) context.CurrentItem).RemainingSeconds - (GetCurrentTime() - context.LoginTime))
                            waitSeconds = ((Pages.ItemRecord) context.CurrentItem).RemainingSeconds - (GetCurrentTime() - context.LoginTime);
                int i;
                Core.Batch batch;

                // Scans every batch the same way as the main entry. Batches whose Item is null are
                // skipped.
                for (i = 0; i < GetArrayListCount(context.PendingBatches); i++)
                {
                    batch = (Core.Batch) GetListItemAt(context.PendingBatches, i);
                    if (batch.Item != null)
                        if (((Pages.ItemRecord) batch.Item).RemainingSeconds - (GetCurrentTime() - context.LoginTime) >= 0)
                            if (waitSeconds < ((Pages.ItemRecord) batch.Item).RemainingSeconds - (GetCurrentTime() - context.LoginTime))
                                waitSeconds = ((Pages.ItemRecord) batch.Item).RemainingSeconds - (GetCurrentTime() - context.LoginTime);
                }
                int elapsed = 0;

                // Adds a 10-second margin, but only when there is something to wait for. In the
                // example, 60 becomes 70.
                if (waitSeconds > 0)
                    waitSeconds += 10;

                // A do-while always sleeps at least once. It runs waitSeconds plus one times,
                // showing a countdown, so a wait of 0 still costs one second and 70 costs 71.
                do
                {
                    SleepThread(1000);
                    SetControlText((Control) primaryStatus, (string) ConcatThree(Resources.StringTable.GetString(80728), waitSeconds - elapsed, Resources.StringTable.GetString(80742)));
                    elapsed++;
                } while (elapsed <= waitSeconds);
                // The two numeric fields give the range passed to FindRecordInRange for every record
                // lookup in this step.
                int rangeStart = DecimalToInt(GetNumericUpDownValue(primaryRangeStart));
                int rangeEnd = DecimalToInt(GetNumericUpDownValue(primaryRangeEnd));
                Pages.ItemRecord record = null;

                try
                {
                    // This inner try turns any failure from here on into a status message, instead
                    // of letting it fall to the outer catch directly.
                    record = (Pages.ItemRecord) FindRecordInRange(context, connection, rangeStart, rangeEnd);
                    SetControlText((Control) primaryStatus, Resources.StringTable.GetString(80748));

                    // A null record is turned into an exception so it takes the same error path as
                    // a failed call.
                    if (record == null)
                        throw new Exception(Resources.StringTable.GetString(80766));

                    // LoadBlock runs only when the checkbox is ticked. Its failures are not caught
                    // here, so they end the step.
                    if (IsCheckBoxChecked(applyFlagPrimary))
                        LoadBlock(primarySession, context.UserId, record.Id);
                    SetControlText((Control) primaryStatus, Resources.StringTable.GetString(80780));
                    // Splits the target into three parts, with the remainder added to the first.
                    // For example, 100 gives 34, 33 and 33; 2 gives 2, 0 and 0. The parts always
                    // add back to the target.
                    int share = targetTotal / 3;

                    int remainder = targetTotal % 3;

                    // The three parts are joined with separator strings from the string table,
                    // giving the text sent as the distribution argument.
                    string distribution = (string) ConcatObjectArray(new object[] {share + remainder, Resources.StringTable.GetString(80798), share, Resources.StringTable.GetString(80804), share, Resources.StringTable.GetString(80810)});

                    try
                    {
                        // Errors from this call are swallowed, so the step goes on even if it
                        // fails.
                        LoadBlockWithSize(primarySession, context.UserId, record.Id, 4);
                    }
                    catch
                    {}
                    ASObject result, tagResult;
                    // Without context.CurrentItem the main entry is sent through ReadRecord with
                    // Config.ConfigKeys.MainEntryId. Otherwise ReadRecordWithTag is used with the same key
                    // and the same distribution.
                    if (context.CurrentItem == null)
                    {
                        {
                            result = (ASObject) ReadRecord(primarySession, context.UserId, Config.ConfigKeys.MainEntryId, record.Id, Resources.StringTable.GetString(80818), distribution);
                            if (result.ContainsKey(Resources.StringTable.GetString(80824)))
                                AreStringsEqual(result[Resources.StringTable.GetString(80840)].ToString(), Resources.StringTable.GetString(80856));
                        }
                    }
                    else
                    {
                        {
                            tagResult = (ASObject) ReadRecordWithTag(primarySession, context.UserId, record.Id, Resources.StringTable.GetString(80862), Config.ConfigKeys.MainEntryId, distribution);
                            if (tagResult.ContainsKey(Resources.StringTable.GetString(80868)))
                                AreStringsEqual(tagResult[Resources.StringTable.GetString(80884)].ToString(), Resources.StringTable.GetString(80900));
                        }
                    }
                    SetControlText((Control) primaryStatus, Resources.StringTable.GetString(80906));
                    int index;
                    Core.Batch current;

                    ASObject batchResult, batchTagResult;
                    for (index = 0; index < GetArrayListCount(context.PendingBatches); index++)
                    {
                        current = (Core.Batch) GetListItemAt(context.PendingBatches, index);
                        // For each batch, the context and the record are fetched again rather than
                        // reused. The loop bound is also re-read from the refreshed context.PendingBatches on
                        // every pass.
                        context = (Core.RequestContext) GetStoredContext(primarySession);
                        record = (Pages.ItemRecord) FindRecordInRange(context, connection, rangeStart, rangeEnd);

                        if (IsCheckBoxChecked(applyFlagPrimary))
                            LoadBlock(primarySession, context.UserId, record.Id);
                        try
                        {
                            LoadBlockWithSize(primarySession, context.UserId, record.Id, 4);
                        }
                        catch
                        {}
                        share = targetTotal / 3; remainder = targetTotal % 3;
                        distribution = (string) ConcatObjectArray(new object[] {share + remainder, Resources.StringTable.GetString(80924), share, Resources.StringTable.GetString(80930), share, Resources.StringTable.GetString(80936)});

                        // Chooses the call by the batch's own Item, just as the main entry chose by
                        // context.CurrentItem. The batch is sent under its Id value instead of
                        // Config.ConfigKeys.MainEntryId.
                        if (current.Item == null)
                        {
                            batchResult = (ASObject) ReadRecord(primarySession, context.UserId, current.Id, record.Id, Resources.StringTable.GetString(80944), distribution);
                            if (batchResult.ContainsKey(Resources.StringTable.GetString(80950)))
                                AreStringsEqual(batchResult[Resources.StringTable.GetString(80966)].ToString(), Resources.StringTable.GetString(80982));
                        }
                        else
                        {
                            batchTagResult = (ASObject) ReadRecordWithTag(primarySession, context.UserId, record.Id, Resources.StringTable.GetString(80988), current.Id, distribution);
                            if (batchTagResult.ContainsKey(Resources.StringTable.GetString(80994)))
                                AreStringsEqual(batchTagResult[Resources.StringTable.GetString(81010)].ToString(), Resources.StringTable.GetString(81026));
                        }
                        // Progress runs from 30 to 100 in integer steps. With 3 batches, index 0
                        // gives 30 + 70/3 = 53, and index 2 gives 30 + 210/3 = 100.
                        SetControlText((Control) primaryStatus, (string) ConcatThree(Resources.StringTable.GetString(81032), 30 + 70 * (index + 1) / GetArrayListCount(context.PendingBatches),
                            Resources.StringTable.GetString(81044)));
                    }
                    SetControlText((Control) primaryStatus, Resources.StringTable.GetString(81050));
                    context = (Core.RequestContext) GetStoredContext(primarySession);
                    // The check sums four fields, Attack, Defense, Agility and Health, on a freshly looked-up
                    // context. If context.CurrentItem is null here, the access throws and the catch below
                    // reports it.
                    int total = ((Pages.ItemRecord) context.CurrentItem).Attack + ((Pages.ItemRecord) context.CurrentItem).Defense + ((Pages.ItemRecord) context.CurrentItem).Agility + ((Pages.ItemRecord) context.CurrentItem).Health;
                    bool allMatch = true;

                    if (total != targetTotal)
                    {
                        allMatch = false;
                    }
                    int k;

                    // Every batch's Item is summed the same way and must equal the target as well.
                    // A single mismatch makes the whole step return false.
                    for (k = 0; k < GetArrayListCount(context.PendingBatches); k++)
                    {
                        Core.Batch item = (Core.Batch) GetListItemAt(context.PendingBatches, k); int itemTotal =
                            ((Pages.ItemRecord) item.Item).Attack + ((Pages.ItemRecord) item.Item).Defense + ((Pages.ItemRecord) item.Item).Agility + ((Pages.ItemRecord) item.Item).Health;

                        if (itemTotal != targetTotal)
                            allMatch = false;
                    }
                    // Success shows context.UserId in the status text. The step returns true so that
                    // RunSyncSteps moves on to the next step.
                    if (allMatch)
                    {
                        SetControlText((Control) primaryStatus, (string) ConcatThree(Resources.StringTable.GetString(81060), context.UserId, Resources.StringTable.GetString(81074)));
                        if (interactive)
                            SetControlEnabled((Control) primaryRunButton, true);
                        return true;
                    }
                    SetControlText((Control) primaryStatus, Resources.StringTable.GetString(81080));

                    if (interactive)
                        SetControlEnabled((Control) primaryRunButton, true);
                    return false;
                }
                catch (Exception ex)
                {
                    // The joined message and stack trace are built but not kept. Only the message
                    // is shown in primaryStatus.
                    ConcatStrings(GetExceptionMessage(ex), GetExceptionStackTrace(ex));
                    SetControlText((Control) primaryStatus, (string) ConcatThreeStrings(Resources.StringTable.GetString(81100), GetExceptionMessage(ex), Resources.StringTable.GetString(81110)));

                    if (interactive)
                        SetControlEnabled((Control) primaryRunButton, true);
                    else
                    {
                        SetControlEnabled((Control) startButton, true);
                        // In non-interactive mode the exception is rethrown into the outer catch.
                        // That catch enables primaryRunButton, sets a final status and lets the
                        // method return false.
                        throw ex;
                    }
                }
            }
            catch
            {
                // Also catches errors from the wait phase and the session lookups above, such as a
                // missing context or connection, so this step never throws to its caller.
                SetControlEnabled((Control) primaryRunButton, true); SetControlText((Control) primaryStatus, Resources.StringTable.GetString(81116));
            }
            return false;
        }
        /// <summary>
        /// Mirrors SyncPrimary for the secondary session. Status goes to secondaryStatus, and on exit
        /// secondaryRunButton is enabled instead of primaryRunButton. The target comes from secondaryTarget
        /// and the range from secondaryRangeStart and secondaryRangeEnd.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] private bool SyncSecondary(object state)
        {
            bool interactive = (bool) state;

            try
            {
                SetControlText((Control) secondaryStatus, Resources.StringTable.GetString(81140));
                Core.RequestContext context = (Core.RequestContext) GetStoredContext(secondarySession);
                Core.RequestContext otherContext = (Core.RequestContext) GetStoredContext(primarySession);
                Progress.ConnectionInfo connection =
                    (Progress.ConnectionInfo) GetHashtableValue(Core.ServiceKeys.Connections, secondarySession);

                if (connection.flx)
                    connection.flx = false;
                // The target total for the secondary account. It is split and checked exactly as
                // in SyncPrimary: 100 gives 34, 33 and 33, and every formation must then sum to
                // 100.
                int targetTotal = DecimalToInt(GetNumericUpDownValue(secondaryTarget));
                string otherName = "";

                try
                {
                    otherName = "" + otherContext.UserId;
                }
                catch
                {}
                int waitSeconds = 0;

                if (context.CurrentItem != null)
                    if (((Pages.ItemRecord) context.CurrentItem).RemainingSeconds - (GetCurrentTime() - context.LoginTime) >= 0)
                        if (waitSeconds < ((Pages.ItemRecord) context.CurrentItem).RemainingSeconds - (GetCurrentTime() - context.LoginTime))
                            waitSeconds = ((Pages.ItemRecord) context.CurrentItem).RemainingSeconds - (GetCurrentTime() - context.LoginTime);
                int i;
                Core.Batch batch;

                for (i = 0; i < GetArrayListCount(context.PendingBatches); i++)
                {
                    batch = (Core.Batch) GetListItemAt(context.PendingBatches, i); if (batch.Item != null)
                        if (((Pages.ItemRecord) batch.Item).RemainingSeconds - (GetCurrentTime() - context.LoginTime) >= 0)
                            if (waitSeconds < ((Pages.ItemRecord) batch.Item).RemainingSeconds - (GetCurrentTime() - context.LoginTime))
                                waitSeconds =
                                    ((Pages.ItemRecord) batch.Item).
                                        RemainingSeconds - (GetCurrentTime() - context.LoginTime);
                }
                int elapsed = 0;

                if (waitSeconds > 0)
                    waitSeconds += 10;

                do
                {
                    SleepThread(1000);
                    SetControlText((Control) secondaryStatus, (string) ConcatThree(Resources.StringTable.GetString(81156), waitSeconds - elapsed, Resources.StringTable.GetString(81170)));
                    elapsed++;
                } while (elapsed <= waitSeconds);
                // These two values bound the FindRecordInRange lookups for this session, before the
                // first request and again for each batch.
                int rangeStart = DecimalToInt(GetNumericUpDownValue(secondaryRangeStart));
                int rangeEnd = DecimalToInt(GetNumericUpDownValue(secondaryRangeEnd));
                Pages.ItemRecord record = null;

                try
                {
                    record = (Pages.ItemRecord) FindRecordInRange(context, connection, rangeStart, rangeEnd); SetControlText((Control) secondaryStatus, Resources.StringTable.GetString(81176));

                    if (record == null)
                        throw new Exception(Resources.StringTable.GetString(81194));

                    // LoadBlock is optional here too, gated on applyFlagSecondary. An exception
                    // from it goes to the inner catch.
                    if (IsCheckBoxChecked(applyFlagSecondary))
                        LoadBlock(secondarySession, context.UserId, record.Id);
                    SetControlText((Control) secondaryStatus, Resources.StringTable.GetString(81208));
                    int share = targetTotal / 3; int remainder = targetTotal % 3;

                    string distribution = (string) ConcatObjectArray(new object[] {share + remainder, Resources.StringTable.GetString(81226), share, Resources.StringTable.GetString(81232), share, Resources.StringTable.GetString(81238)});

                    try
                    {
                        LoadBlockWithSize(secondarySession, context.UserId, record.Id, 4);
                    }
                    catch
                    {}
                    ASObject result, tagResult;
                    if (context.CurrentItem == null)
                    {
                        // Unlike SyncPrimary, the main-entry ReadRecord is repeated for as long as
                        // the response holds the given key with the given value. There is no retry
                        // limit, so the loop ends only when the response changes.
                        do
                        {
                            {
                                result = (ASObject) ReadRecord(secondarySession, context.UserId, Config.ConfigKeys.MainEntryId, record.Id, Resources.StringTable.GetString(81246), distribution);
                                if (result.ContainsKey(Resources.StringTable.GetString(81252)))
                                    AreStringsEqual(result[Resources.StringTable.GetString(81268)].ToString(), Resources.StringTable.GetString(81284));
                            }
                        } while (result.ContainsKey(Resources.StringTable.GetString(81290)) && AreStringsEqual(result[Resources.StringTable.GetString(81312)].ToString(),
                            Resources.StringTable.GetString(81334)));
                    }
                    else
                    {
                        {
                            tagResult =
                                (ASObject)
                                    ReadRecordWithTag(secondarySession, context.UserId, record.Id, Resources.StringTable.GetString(81344), Config.ConfigKeys.MainEntryId, distribution);
                            if (tagResult.ContainsKey(Resources.StringTable.GetString(81350)))
                                AreStringsEqual(tagResult[Resources.StringTable.GetString(81366)].ToString(), Resources.StringTable.GetString(81382));
                        }
                    }
                    SetControlText((Control) secondaryStatus, Resources.StringTable.GetString(81388));
                    int index;
                    Core.Batch current;

                    ASObject batchResult, batchTagResult;
                    // Each batch is handled like the main entry, with context and record fetched
                    // again on every pass. The progress text runs from 30 to 100.
                    for (index = 0; index < GetArrayListCount(context.PendingBatches); index++)
                    {
                        current = (Core.Batch) GetListItemAt(context.PendingBatches, index);
                        context = (Core.RequestContext) GetStoredContext(secondarySession); record = (Pages.ItemRecord) FindRecordInRange(context, connection, rangeStart, rangeEnd);

                        if (IsCheckBoxChecked(applyFlagSecondary))
                            LoadBlock(secondarySession, context.UserId, record.Id);
                        try
                        {
                            LoadBlockWithSize(secondarySession, context.UserId, record.Id, 4);
                        }
                        catch
                        {}
                        share = targetTotal / 3; remainder = targetTotal % 3;
                        distribution = (string) ConcatObjectArray(new object[] {share + remainder, Resources.StringTable.GetString(81406), share, Resources.StringTable.GetString(81412), share, Resources.StringTable.GetString(81418)});

                        if (current.Item == null)
                        {
                            batchResult = (ASObject) ReadRecord(secondarySession, context.UserId, current.Id, record.Id, Resources.StringTable.GetString(81426), distribution);
                            if (batchResult.ContainsKey(Resources.StringTable.GetString(81432)))
                                AreStringsEqual(batchResult[Resources.StringTable.GetString(81448)].ToString(), Resources.StringTable.GetString(81464));
                        }
                        else
                        {
                            batchTagResult = (ASObject) ReadRecordWithTag(secondarySession, context.UserId, record.Id, Resources.StringTable.GetString(81470), current.Id, distribution);
                            if (batchTagResult.ContainsKey(Resources.StringTable.GetString(81476)))
                                AreStringsEqual(batchTagResult[Resources.StringTable.GetString(81492)].ToString(), Resources.StringTable.GetString(81508));
                        }
                        // Uses the same integer formula as SyncPrimary. For example, with 2
                        // batches the values are 30 + 70/2 = 65 and then 100.
                        SetControlText((Control) secondaryStatus, (string) ConcatThree(Resources.StringTable.GetString(81514),
                            30 + 70 * (index + 1) / GetArrayListCount(context.PendingBatches), Resources.StringTable.GetString(81526)));
                    }
                    SetControlText((Control) secondaryStatus, Resources.StringTable.GetString(81532)); context = (Core.RequestContext) GetStoredContext(secondarySession);
                    // Re-reads the secondary context before checking. The main entry and every
                    // batch must each have Attack, Defense, Agility and Health summing to the target.
                    int total = ((Pages.ItemRecord) context.CurrentItem).Attack + ((Pages.ItemRecord) context.CurrentItem).Defense + ((Pages.ItemRecord) context.CurrentItem).Agility + ((Pages.ItemRecord) context.CurrentItem).Health;

                    bool allMatch = true;

                    if (total != targetTotal)
                    {
                        allMatch = false;
                    }
                    int k;

                    for (k = 0; k < GetArrayListCount(context.PendingBatches); k++)
                    {
                        Core.Batch item = (Core.Batch) GetListItemAt(context.PendingBatches, k); int
                            itemTotal =
                            ((Pages.ItemRecord) item.Item).Attack + ((Pages.ItemRecord) item.Item).Defense + ((Pages.ItemRecord) item.Item).Agility + ((Pages.ItemRecord) item.Item).Health;

                        if (itemTotal != targetTotal)
                            allMatch = false;
                    }
                    // True is returned only when every sum matched. Otherwise a failure text is
                    // shown and the step returns false, which stops RunSyncSteps.
                    if (allMatch)
                    {
                        SetControlText((Control) secondaryStatus, (string) ConcatThree(Resources.StringTable.GetString(81542), context.UserId, Resources.StringTable.GetString(81556)));
                        if (interactive)
                            SetControlEnabled((Control) secondaryRunButton, true);
                        return true;
                    }
                    SetControlText((Control) secondaryStatus, Resources.StringTable.GetString(81562));

                    if (interactive)
                        SetControlEnabled((Control) secondaryRunButton, true);
                    return false;
                }
                catch (Exception ex)
                {
                    ConcatStrings(GetExceptionMessage(ex), GetExceptionStackTrace(ex));
                    SetControlText((Control) secondaryStatus, (string) ConcatThreeStrings(Resources.StringTable.GetString(81582), GetExceptionMessage(ex), Resources.StringTable.GetString(81592)));

                    if (interactive)
                        SetControlEnabled((Control) secondaryRunButton, true);
                    else
                    {
                        // In non-interactive mode the start control is enabled before rethrowing.
                        // The rethrown exception goes to the outer catch, which sets the final
                        // status and returns false.
                        SetControlEnabled((Control) startButton, true);
                        throw ex;
                    }
                }
            }
            catch
            {
                // Enables secondaryRunButton and sets a final status for any uncaught error. Execution
                // then falls through to return false.
                SetControlEnabled((Control) secondaryRunButton, true); SetControlText((Control) secondaryStatus, Resources.StringTable.GetString(81598));
            }
            return false;
        }
    }
}
