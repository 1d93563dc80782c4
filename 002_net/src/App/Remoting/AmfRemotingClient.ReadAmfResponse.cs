/*
 * Builds an AMF3 remoting request for one account and posts it to a URL and header set chosen from
 * per-account configuration. It then decodes the reply into a RequestContext. The request carries
 * two index arguments and two headers: one comes from configuration, the other from the context
 * GetStoredContext returns for the account. The reply must contain a marker key; without it the method
 * throws, and otherwise it fills the profile fields, the entry list, an owner record, a current
 * item, the batch and record lists, and the timer, slot and cost records. Most sections parse
 * inside their own try blocks, so a malformed section leaves the fields it did not reach unchanged
 * while later sections still run. When GetStoredContextAt already holds a context for the key and index,
 * that same context is updated, so its lists are cleared and refilled in place.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;
using FluorineFx;
using FluorineFx.IO;
using net.zaltaro.common;
using StringTable = Resources.StringTable;
using ConfigKeys = Config.ConfigKeys;
using RequestContext = Core.RequestContext;
using ItemRecord = Pages.ItemRecord;
using Batch = Core.Batch;
using FieldMapping = Core.FieldMapping;
using ActionTimer = Core.ActionTimer;
using ActionSlot = Core.ActionSlot;
using ActionCost = Core.ActionCost;

namespace App.Remoting
{
    internal partial class AmfRemotingClient
    {
        /// <summary>
        /// Fetches and parses one account's state. accountKey selects the configuration entries,
        /// the headers and the stored context. requestedIndex and index are sent as the first two
        /// remoting arguments, and index also picks which stored context is updated. Failures
        /// before the marker check propagate to the caller, as do a missing marker and missing
        /// profile fields, time value or entry array; the sections after those are parsed
        /// defensively.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static RequestContext ReadAmfResponse(object accountKey, int requestedIndex, int index, bool useAlternate)
        {
            Hashtable headers;
            // Base URL; the branches below rewrite it only by substring replacement.
            string url = StringTable.GetString(146766);
            // The alternate endpoint is used when useAlternate is true, or when the key is listed
            // in DefaultCode and both indexes match. For a listed key, requestedIndex 2 with index
            // 2 switches, while requestedIndex 1 with index 2 does not unless useAlternate is set.
            if ((ArrayListContains(ConfigKeys.DefaultCode, accountKey) && requestedIndex == index) || useAlternate)
            {
                // The URL rewrite and the PrimaryHeaders header table go together; the other path keeps the
                // base URL and takes its headers from SecondaryHeaders.
                url = (string)ReplaceText(url, StringTable.GetString(146856), StringTable.GetString(146896));
                headers = (Hashtable)GetHashtableValue(ConfigKeys.PrimaryHeaders, accountKey);
            }
            else
            {
                headers = (Hashtable)GetHashtableValue(ConfigKeys.SecondaryHeaders, accountKey);
            }
            // These three checks are independent and run in order, so a key listed in several
            // tables gets every matching replacement, each applied to the result of the previous
            // one.
            if (ArrayListContains(ConfigKeys.RewriteCodesA, accountKey))
            {
                url = (string)ReplaceText(url, StringTable.GetString(146948), StringTable.GetString(146978));
            }
            if (ArrayListContains(ConfigKeys.RewriteCodesB, accountKey))
            {
                url = (string)ReplaceText(url, StringTable.GetString(147014), StringTable.GetString(147044));
            }
            if (ArrayListContains(ConfigKeys.RewriteCodesC, accountKey))
            {
                url = (string)ReplaceText(url, StringTable.GetString(147080), StringTable.GetString(147110));
            }

            // The request is serialized into memory first so its bytes can be passed to
            // PostAmfRequest as one array.
            MemoryStream stream = new MemoryStream();
            AMFSerializer serializer = new AMFSerializer(stream);
            // The constructor argument is the AMF encoding version, 3 here.
            AMFMessage message = new AMFMessage(3);
            AMFBody body = new AMFBody();
            ArrayList arguments = new ArrayList();
            // Content refers to the same ArrayList that is filled below, so arguments added after
            // this assignment still end up in the body.
            body.Content = arguments;
            body.Target = StringTable.GetString(147146);
            // The response target joins a fixed prefix with 0, matching the single body this
            // message carries.
            body.Response = (string)ConcatPair(StringTable.GetString(147200), 0);
            // The server reads the arguments by position: requestedIndex, then index, then the
            // literal true. Reordering them changes the call.
            AddToArrayList(arguments, ConcatObjects(requestedIndex));
            AddToArrayList(arguments, ConcatObjects(index));
            AddToArrayList(arguments, true);
            message.AddBody(body);
            // Both headers are marked must-understand; this one carries the account's SessionId
            // configuration value as text.
            message.AddHeader(new AMFHeader(StringTable.GetString(147206), true, GetHashtableValue(ConfigKeys.SessionId, accountKey).ToString()));
            RequestContext context = (RequestContext)GetStoredContext(accountKey);
            // The second header takes its value from SessionKey of the context GetStoredContext yields for the
            // same key.
            message.AddHeader(new AMFHeader(StringTable.GetString(147230), true, context.SessionKey));
            serializer.WriteMessage(message);
            // Flushing before ToByteArray ensures all buffered output is in the stream when its
            // bytes are copied for the post.
            FlushWriter(serializer);
            HTTPResult httpResult = (HTTPResult)PostAmfRequest(url, ToByteArray(stream), false, true, HttpOptions.DefaultTimeout, null, headers);
            // The writer and stream are closed only after their bytes were copied out; the stream
            // variable is then reused for the reply.
            CloseWriter(serializer);
            CloseStream(stream);

            // The reply bytes in httpResult.Body are read back as an AMF message. Only its first body
            // is used, so a reply with no bodies throws at the next lines.
            stream = new MemoryStream(httpResult.Body);
            AMFDeserializer deserializer = new AMFDeserializer(stream);
            AMFMessage responseMessage = deserializer.ReadAMFMessage();
            AMFBody responseBody = responseMessage.Bodies[0];
            ASObject response = (ASObject)responseBody.Content;
            // ApplyItem receives the raw response before any success check, so it also sees
            // replies that lead to the exceptions below.
            ApplyItem(accountKey, response);

            // The stored context for this key and index is updated in place. A fresh one is
            // created only when none is stored, and this method returns it without storing it.
            RequestContext result = (RequestContext)GetStoredContextAt(accountKey, index);
            if (result == null)
            {
                result = new RequestContext();
            }

            // A reply without the marker key counts as a failure. If the second key exists and the
            // checked value equals the fixed text, the first message is thrown; any other failing
            // reply gets the general message.
            if (!response.ContainsKey(StringTable.GetString(147252)))
            {
                if (response.ContainsKey(StringTable.GetString(147318))
                    && AreStringsEqual(response[StringTable.GetString(147340)].ToString(), StringTable.GetString(147362)))
                {
                    throw new Exception(StringTable.GetString(147378));
                }
                throw new Exception(StringTable.GetString(147392));
            }

            ASObject player = (ASObject)response[StringTable.GetString(147430)];
            ASObject details = (ASObject)player[StringTable.GetString(147442)];
            ASObject state = (ASObject)response[StringTable.GetString(147470)];
            // The whole response object is kept in lastStateResponse before its fields are read, so
            // lastStateResponse is set even if parsing throws later.
            lastStateResponse = response;

            // Removing any existing entry first keeps a single ResponseTokens value per account, so the add
            // never meets a key that is already there.
            if (response.ContainsKey(StringTable.GetString(147490)))
            {
                if (TableContainsKey(ConfigKeys.ResponseTokens, accountKey))
                {
                    RemoveHashtableKey(ConfigKeys.ResponseTokens, accountKey);
                }
                TableAddEntry(ConfigKeys.ResponseTokens, accountKey, response[StringTable.GetString(147512)].ToString());
            }

            // A missing or malformed state value here is ignored, and ActiveBatch keeps whatever the
            // reused context held.
            try
            {
                Batch currentBatch = new Batch();
                currentBatch.Id = ParseInt(state[StringTable.GetString(147534)].ToString());
                result.ActiveBatch = currentBatch;
            }
            catch
            {
            }
            // LoginTime records when this reply was parsed.
            result.LoginTime = GetCurrentTime();
            // These player fields and the time value below have no try around them, so a missing
            // one aborts the whole call.
            SetItemName(result, player[StringTable.GetString(147542)].ToString());
            result.Level = ParseInt(player[StringTable.GetString(147554)].ToString());
            result.UserId = ParseInt(player[StringTable.GetString(147566)].ToString());
            // Fields are assigned in order. If the second key is missing, Power is already updated
            // while MaxPower and Coins keep their earlier values.
            try
            {
                result.Power = ParseInt(details[StringTable.GetString(147574)].ToString());
                result.MaxPower = ParseInt(details[StringTable.GetString(147586)].ToString());
                result.Coins = ParseInt(details[StringTable.GetString(147600)].ToString());
            }
            catch
            {
            }
            // Milliseconds become whole seconds by integer division; for example, 1700000000999
            // gives 1700000000.
            result.ResetTime = (int)(ParseLong(state[StringTable.GetString(147612)].ToString()) / 1000L);

            // The entry list is emptied on every call because the context may be reused, and old
            // entries would otherwise remain.
            ClearList(result.Mappings);
            object[] entries = (object[])response[StringTable.GetString(147652)];
            // Each entry is parsed into its own FieldMapping. An entry is kept only when at least
            // one of the two inner blocks finishes, and a failure while reading FieldId skips the
            // entry entirely.
            for (int i = 0; i < entries.Length; i++)
            {
                ASObject entry = (ASObject)entries[i];
                FieldMapping mapping = new FieldMapping();
                try
                {
                    mapping.FieldId = ParseInt(entry[StringTable.GetString(147672)].ToString());
                    bool valid = false;
                    try
                    {
                        // The item section is optional. When present it fills Item and the optional
                        // text list TextValues, and marks the entry as usable.
                        if (entry.ContainsKey(StringTable.GetString(147688)))
                        {
                            ASObject itemData = (ASObject)entry[StringTable.GetString(147706)];
                            ItemRecord item = new ItemRecord();
                            item.Id = ParseInt(itemData[StringTable.GetString(147724)].ToString());
                            item.Name = itemData[StringTable.GetString(147732)].ToString();
                            item.Level = ParseInt(itemData[StringTable.GetString(147744)].ToString());
                            item.ftn = ParseInt(itemData[StringTable.GetString(147758)].ToString());
                            item.RemainingSeconds = ParseInt(itemData[StringTable.GetString(147774)].ToString());
                            mapping.Item = item;
                            if (entry.ContainsKey(StringTable.GetString(147806)))
                            {
                                object[] values = (object[])entry[StringTable.GetString(147840)];
                                for (int v = 0; v < values.Length; v++)
                                {
                                    AddToArrayList(mapping.TextValues, values[v].ToString());
                                }
                            }
                            valid = true;
                        }
                        if (entry.ContainsKey(StringTable.GetString(147874)))
                        {
                            mapping.HasOption = true;
                            // HasOption records that the key exists and IsBound that its value is also
                            // non-null; only then is SetItemRange called with the count and the
                            // entry's FieldId and Column. Without item data Item is null, so setting Item.IsBound
                            // throws and the empty catch ends this block.
                            if (entry[StringTable.GetString(147902)] != null)
                            {
                                mapping.IsBound = true;
                                int count = ParseInt(entry[StringTable.GetString(147920)].ToString());
                                mapping.Column = ParseInt(entry[StringTable.GetString(147942)].ToString());
                                SetItemRange(result, count, mapping.FieldId, mapping.Column);
                                ((ItemRecord)mapping.Item).IsBound = true;
                            }
                        }
                    }
                    catch
                    {
                    }
                    try
                    {
                        // This block does not depend on the first one, so an entry without item
                        // data can still become valid here. A missing key stops the block at that
                        // point and leaves the later fields at their defaults.
                        mapping.Column = ParseInt(entry[StringTable.GetString(147942)].ToString());
                        // Column overrides the RemainingSeconds value read from the item data. When Item is null,
                        // the assignment throws and the empty catch ignores it.
                        try
                        {
                            ((ItemRecord)mapping.Item).RemainingSeconds = mapping.Column;
                        }
                        catch
                        {
                        }
                        // Converted from milliseconds to whole seconds like the other time values.
                        mapping.Time = (int)(ParseLong(entry[StringTable.GetString(147962)].ToString()) / 1000L);
                        mapping.Min = ParseInt(entry[StringTable.GetString(147994)].ToString());
                        mapping.Max = ParseInt(entry[StringTable.GetString(148032)].ToString());
                        try
                        {
                            // The nested limits object is optional; without it Index keeps its
                            // default.
                            ASObject limits = (ASObject)entry[StringTable.GetString(148066)];
                            mapping.Index = ParseInt(limits[StringTable.GetString(148082)].ToString());
                        }
                        catch
                        {
                        }
                        mapping.Value = ParseInt(entry[StringTable.GetString(148108)].ToString());
                        // UpdatedTime stamps when this entry was parsed.
                        mapping.UpdatedTime = GetCurrentTime();
                        valid = true;
                    }
                    catch
                    {
                    }
                    if (valid)
                    {
                        AddToArrayList(result.Mappings, mapping);
                    }
                }
                catch (Exception ex)
                {
                    // The error text is assembled but not kept, and the loop moves on to the next
                    // entry.
                    ConcatStrings(GetExceptionMessage(ex), GetExceptionStackTrace(ex));
                }
            }

            // Leader is cleared first so an owner from an earlier reply never survives a reply that
            // lacks one.
            result.Leader = null;
            try
            {
                ASObject ownerData = (ASObject)state[StringTable.GetString(148130)];
                RequestContext owner = new RequestContext();
                // A null owner object leaves Leader null. A partly parsed owner is never assigned,
                // because Leader is set only after all three fields were read.
                if (ownerData != null)
                {
                    owner.UserId = ParseInt(ownerData[StringTable.GetString(148142)].ToString());
                    owner.Level = ParseInt(ownerData[StringTable.GetString(148150)].ToString());
                    SetItemName(owner, ownerData[StringTable.GetString(148162)].ToString());
                    result.Leader = owner;
                }
            }
            catch (Exception ex)
            {
                ConcatStrings(GetExceptionMessage(ex), GetExceptionStackTrace(ex));
            }

            try
            {
                // Unlike Leader, CurrentItem is not cleared first. When this object is missing and no
                // placeholder applies, the previous item stays.
                ASObject itemData = (ASObject)state[StringTable.GetString(148174)];
                ItemRecord item = new ItemRecord();
                if (itemData != null)
                {
                    item.Serial = (int)ParseDouble(itemData[StringTable.GetString(148192)].ToString());
                    item.Attack = ParseInt(itemData[StringTable.GetString(148200)].ToString());
                    item.Defense = ParseInt(itemData[StringTable.GetString(148224)].ToString());
                    item.Agility = ParseInt(itemData[StringTable.GetString(148246)].ToString());
                    item.Health = ParseInt(itemData[StringTable.GetString(148266)].ToString());
                    item.Level = ParseInt(itemData[StringTable.GetString(148290)].ToString());
                    item.Experience = ParseDouble(itemData[StringTable.GetString(148304)].ToString());
                    item.Id = ParseInt(itemData[StringTable.GetString(148322)].ToString());
                    item.TypeId = ParseInt(itemData[StringTable.GetString(148330)].ToString());
                    item.Cost = ParseInt(itemData[StringTable.GetString(148346)].ToString());
                    item.Skill = ParseInt(itemData[StringTable.GetString(148372)].ToString());
                    item.Power = ParseDouble(itemData[StringTable.GetString(148396)].ToString());
                    item.Rank = ParseInt(itemData[StringTable.GetString(148412)].ToString());
                    item.CreatedTime = (int)(ParseLong(itemData[StringTable.GetString(148428)].ToString()) / 1000L);
                    item.Name = itemData[StringTable.GetString(148462)].ToString();
                    // IsLocked is true when the field, lower-cased, equals a fixed text, which makes
                    // the match case-insensitive.
                    item.IsLocked = AreStringsEqual(ToLowerText(itemData[StringTable.GetString(148474)].ToString()), StringTable.GetString(148502));
                    item.fss = ParseInt(itemData[StringTable.GetString(148514)].ToString());
                    // All four parts are fetched before any field is set. An array with only three
                    // elements throws at parts[3] and leaves all eight fields from Slot1Id to Slot4Level at
                    // their defaults.
                    try
                    {
                        object[] parts = (object[])itemData[StringTable.GetString(148528)];
                        ASObject first = (ASObject)parts[0];
                        ASObject second = (ASObject)parts[1];
                        ASObject third = (ASObject)parts[2];
                        ASObject fourth = (ASObject)parts[3];
                        item.Slot1Id = ParseInt(first[StringTable.GetString(148550)].ToString());
                        item.Slot2Id = ParseInt(second[StringTable.GetString(148564)].ToString());
                        item.Slot3Id = ParseInt(third[StringTable.GetString(148578)].ToString());
                        item.Slot4Id = ParseInt(fourth[StringTable.GetString(148592)].ToString());
                        item.Slot1Level = ParseInt(first[StringTable.GetString(148606)].ToString());
                        item.Slot2Level = ParseInt(second[StringTable.GetString(148620)].ToString());
                        item.Slot3Level = ParseInt(third[StringTable.GetString(148634)].ToString());
                        item.Slot4Level = ParseInt(fourth[StringTable.GetString(148648)].ToString());
                    }
                    catch
                    {
                    }
                    // CurrentItem is replaced only after every main field above parsed; a missing field
                    // jumps to the outer catch and the old CurrentItem remains.
                    result.CurrentItem = item;
                }
                else if (result.Leader != null && ((RequestContext)result.Leader).UserId == -200)
                {
                    // When there is no item object but the owner's UserId is -200, this placeholder
                    // with Id and TypeId of -200 and a fixed Name is used instead.
                    ItemRecord placeholder = new ItemRecord();
                    placeholder.Id = -200;
                    placeholder.TypeId = -200;
                    placeholder.Name = StringTable.GetString(148662);
                    result.CurrentItem = placeholder;
                }
            }
            catch (Exception ex)
            {
                ConcatStrings(GetExceptionMessage(ex), GetExceptionStackTrace(ex));
            }

            try
            {
                // Both lists are cleared only when the array is present; a reply without it keeps
                // Batches and BatchItems from the earlier call.
                object[] batches = (object[])response[StringTable.GetString(148670)];
                if (batches != null)
                {
                    ClearList(result.Batches);
                    ClearList(result.BatchItems);
                    for (int i = 0; i < batches.Length; i++)
                    {
                        ASObject batchData = (ASObject)batches[i];
                        Batch batch = new Batch();
                        // Items go to BatchItems only for batches that carry item data, while Batches gets
                        // every batch whose fields parse, so the two lists need not line up by
                        // index.
                        if (batchData.ContainsKey(StringTable.GetString(148696)) && batchData[StringTable.GetString(148714)] != null)
                        {
                            ASObject itemData = (ASObject)batchData[StringTable.GetString(148732)];
                            ItemRecord item = new ItemRecord();
                            item.Serial = (int)ParseDouble(itemData[StringTable.GetString(148750)].ToString());
                            item.Attack = ParseInt(itemData[StringTable.GetString(148758)].ToString());
                            item.Defense = ParseInt(itemData[StringTable.GetString(148782)].ToString());
                            item.Agility = ParseInt(itemData[StringTable.GetString(148804)].ToString());
                            item.Health = ParseInt(itemData[StringTable.GetString(148824)].ToString());
                            item.Level = ParseInt(itemData[StringTable.GetString(148848)].ToString());
                            item.Experience = ParseDouble(itemData[StringTable.GetString(148862)].ToString());
                            item.Id = ParseInt(itemData[StringTable.GetString(148880)].ToString());
                            item.TypeId = ParseInt(itemData[StringTable.GetString(148888)].ToString());
                            item.Cost = ParseInt(itemData[StringTable.GetString(148904)].ToString());
                            item.Skill = ParseInt(itemData[StringTable.GetString(148930)].ToString());
                            item.Power = ParseDouble(itemData[StringTable.GetString(148954)].ToString());
                            item.Rank = ParseInt(itemData[StringTable.GetString(148970)].ToString());
                            item.CreatedTime = (int)(ParseLong(itemData[StringTable.GetString(148986)].ToString()) / 1000L);
                            item.Name = itemData[StringTable.GetString(149020)].ToString();
                            item.IsLocked = AreStringsEqual(ToLowerText(itemData[StringTable.GetString(149032)].ToString()), StringTable.GetString(149060));
                            item.fss = ParseInt(itemData[StringTable.GetString(149072)].ToString());
                            try
                            {
                                object[] parts = (object[])itemData[StringTable.GetString(149086)];
                                ASObject first = (ASObject)parts[0];
                                ASObject second = (ASObject)parts[1];
                                ASObject third = (ASObject)parts[2];
                                ASObject fourth = (ASObject)parts[3];
                                item.Slot1Id = ParseInt(first[StringTable.GetString(149108)].ToString());
                                item.Slot2Id = ParseInt(second[StringTable.GetString(149122)].ToString());
                                item.Slot3Id = ParseInt(third[StringTable.GetString(149136)].ToString());
                                item.Slot4Id = ParseInt(fourth[StringTable.GetString(149150)].ToString());
                                item.Slot1Level = ParseInt(first[StringTable.GetString(149164)].ToString());
                                item.Slot2Level = ParseInt(second[StringTable.GetString(149178)].ToString());
                                item.Slot3Level = ParseInt(third[StringTable.GetString(149192)].ToString());
                                item.Slot4Level = ParseInt(fourth[StringTable.GetString(149206)].ToString());
                            }
                            catch
                            {
                            }
                            AddToArrayList(result.BatchItems, item);
                        }
                        try
                        {
                            // A failure in any of these fields drops this batch from Batches but does
                            // not stop the loop.
                            batch.Id = ParseInt(batchData[StringTable.GetString(149220)].ToString());
                            batch.Kind = ParseInt(batchData[StringTable.GetString(149228)].ToString());
                            // The start time in seconds decides EndTime. A negative value counts from
                            // the current time and any other value from the start, both plus 7200.
                            // For example, a start of 1000000 ms gives 1000 and EndTime 8200.
                            int startTime = (int)(ParseLong(batchData[StringTable.GetString(149242)].ToString()) / 1000L);
                            if (startTime < 0)
                            {
                                batch.EndTime = GetCurrentTime() + 7200;
                            }
                            else
                            {
                                batch.EndTime = 7200 + startTime;
                            }
                            batch.StartTime = (int)(ParseLong(batchData[StringTable.GetString(149280)].ToString()) / 1000L);
                            batch.Count = ParseInt(batchData[StringTable.GetString(149304)].ToString());
                            batch.State = ParseInt(batchData[StringTable.GetString(149322)].ToString());
                            AddToArrayList(result.Batches, batch);
                        }
                        catch (Exception ex)
                        {
                            ConcatStrings(GetExceptionMessage(ex), GetExceptionStackTrace(ex));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ConcatStrings(GetExceptionMessage(ex), GetExceptionStackTrace(ex));
            }

            try
            {
                // As with the batch array, PendingItems and PendingBatches are cleared only when this array exists.
                object[] records = (object[])response[StringTable.GetString(149348)];
                if (records != null)
                {
                    ClearList(result.PendingItems);
                    ClearList(result.PendingBatches);
                    for (int i = 0; i < records.Length; i++)
                    {
                        ASObject recordData = (ASObject)records[i];
                        Batch batch = new Batch();
                        try
                        {
                            // The key check and the item fields share one try, so a bad item only
                            // drops it from PendingItems while the batch itself is still built.
                            if (recordData.ContainsKey(StringTable.GetString(149386)) && recordData[StringTable.GetString(149404)] != null)
                            {
                                ASObject itemData = (ASObject)recordData[StringTable.GetString(149422)];
                                ItemRecord item = new ItemRecord();
                                try
                                {
                                    // Only this field has its own try; each of the following ones
                                    // aborts the item at the first missing key.
                                    item.Serial = (int)ParseDouble(itemData[StringTable.GetString(149440)].ToString());
                                }
                                catch
                                {
                                }
                                item.Attack = ParseInt(itemData[StringTable.GetString(149448)].ToString());
                                item.Defense = ParseInt(itemData[StringTable.GetString(149472)].ToString());
                                item.Agility = ParseInt(itemData[StringTable.GetString(149494)].ToString());
                                item.Health = ParseInt(itemData[StringTable.GetString(149514)].ToString());
                                item.Level = ParseInt(itemData[StringTable.GetString(149538)].ToString());
                                // Several values here pass through ParseFloat and are truncated
                                // toward zero by the int cast, so 2.9 becomes 2.
                                item.Experience = (int)ParseFloat(itemData[StringTable.GetString(149552)].ToString());
                                item.Id = ParseInt(itemData[StringTable.GetString(149570)].ToString());
                                item.TypeId = ParseInt(itemData[StringTable.GetString(149578)].ToString());
                                item.Cost = ParseInt(itemData[StringTable.GetString(149594)].ToString());
                                item.Skill = ParseInt(itemData[StringTable.GetString(149620)].ToString());
                                item.Power = (int)ParseFloat(itemData[StringTable.GetString(149644)].ToString());
                                item.Rank = (int)ParseFloat(itemData[StringTable.GetString(149660)].ToString());
                                // The milliseconds are divided in floating point and then
                                // truncated; for example, 1500.7 gives 1.
                                item.CreatedTime = (int)(ParseDouble(itemData[StringTable.GetString(149676)].ToString()) / 1000d);
                                item.Name = itemData[StringTable.GetString(149710)].ToString();
                                item.IsLocked = AreStringsEqual(ToLowerText(itemData[StringTable.GetString(149722)].ToString()), StringTable.GetString(149750));
                                item.fss = ParseInt(itemData[StringTable.GetString(149762)].ToString());
                                try
                                {
                                    object[] parts = (object[])itemData[StringTable.GetString(149776)];
                                    ASObject first = (ASObject)parts[0];
                                    ASObject second = (ASObject)parts[1];
                                    ASObject third = (ASObject)parts[2];
                                    ASObject fourth = (ASObject)parts[3];
                                    item.Slot1Id = ParseInt(first[StringTable.GetString(149798)].ToString());
                                    item.Slot2Id = ParseInt(second[StringTable.GetString(149812)].ToString());
                                    item.Slot3Id = ParseInt(third[StringTable.GetString(149826)].ToString());
                                    item.Slot4Id = ParseInt(fourth[StringTable.GetString(149840)].ToString());
                                    item.Slot1Level = ParseInt(first[StringTable.GetString(149854)].ToString());
                                    item.Slot2Level = ParseInt(second[StringTable.GetString(149868)].ToString());
                                    item.Slot3Level = ParseInt(third[StringTable.GetString(149882)].ToString());
                                    item.Slot4Level = ParseInt(fourth[StringTable.GetString(149896)].ToString());
                                }
                                catch
                                {
                                }
                                // The item is linked to its batch and added to PendingItems, and
                                // SetItemCount is called with its Id once for every record that
                                // has an item.
                                batch.Item = item;
                                AddToArrayList(result.PendingItems, item);
                                SetItemCount(result, item.Id);
                            }
                        }
                        catch (Exception ex)
                        {
                            ConcatStrings(GetExceptionMessage(ex), GetExceptionStackTrace(ex));
                        }
                        // These three reads sit outside the inner try. A missing one throws to the
                        // outer catch and ends the whole loop, keeping only the records already
                        // added.
                        batch.Id = ParseInt(recordData[StringTable.GetString(149910)].ToString());
                        batch.djl = ParseInt(recordData[StringTable.GetString(149918)].ToString());
                        batch.Kind = ParseInt(recordData[StringTable.GetString(149934)].ToString());
                        try
                        {
                            // Seconds from milliseconds, minus 21600; for example, 30000000 ms
                            // gives 30000 and EndTime 8400. If this throws, Stage and Target are skipped
                            // but the batch is still added.
                            batch.EndTime = (int)(ParseDouble(recordData[StringTable.GetString(149948)].ToString()) / 1000d) - 21600;
                            batch.Stage = ParseInt(recordData[StringTable.GetString(149988)].ToString());
                            batch.Target = ParseInt(recordData[StringTable.GetString(150022)].ToString());
                        }
                        catch (Exception ex)
                        {
                            ConcatStrings(GetExceptionMessage(ex), GetExceptionStackTrace(ex));
                        }
                        // Records go to PendingBatches even when their item or time fields failed.
                        AddToArrayList(result.PendingBatches, batch);
                    }
                }
            }
            catch (Exception ex)
            {
                ConcatStrings(GetExceptionMessage(ex), GetExceptionStackTrace(ex));
            }

            try
            {
                // A null actions object skips this section. Otherwise its sub-objects are read in
                // order, and the first missing one ends the section while the records assigned
                // before it stay.
                ASObject actions = (ASObject)response[StringTable.GetString(150050)];
                if (actions != null)
                {
                    ASObject times = (ASObject)actions[StringTable.GetString(150074)];
                    ActionTimer timer = new ActionTimer();
                    // All timer values come from the times object, with NextTime converted from
                    // milliseconds to seconds.
                    timer.Maximum = ParseInt(times[StringTable.GetString(150100)].ToString());
                    timer.NextTime = (int)(ParseLong(times[StringTable.GetString(150114)].ToString()) / 1000L);
                    timer.Current = ParseInt(times[StringTable.GetString(150134)].ToString());
                    timer.Interval = ParseInt(times[StringTable.GetString(150158)].ToString());
                    timer.Step = ParseInt(times[StringTable.GetString(150184)].ToString());
                    timer.Limit = ParseInt(times[StringTable.GetString(150198)].ToString());
                    result.Timer = timer;

                    ASObject firstSlotData = (ASObject)actions[StringTable.GetString(150210)];
                    ActionSlot firstSlot = new ActionSlot();
                    firstSlot.Current = ParseInt(firstSlotData[StringTable.GetString(150234)].ToString());
                    // The slot's NextTime is read from the shared times object, not from the slot's own
                    // data, and each slot uses a different key there.
                    firstSlot.NextTime = (int)(ParseLong(times[StringTable.GetString(150248)].ToString()) / 1000L);
                    firstSlot.Interval = ParseInt(firstSlotData[StringTable.GetString(150268)].ToString());
                    firstSlot.Maximum = ParseInt(firstSlotData[StringTable.GetString(150296)].ToString());
                    firstSlot.Step = ParseInt(firstSlotData[StringTable.GetString(150310)].ToString());
                    result.FirstSlot = firstSlot;

                    ASObject secondSlotData = (ASObject)actions[StringTable.GetString(150322)];
                    ActionSlot secondSlot = new ActionSlot();
                    secondSlot.Current = ParseInt(secondSlotData[StringTable.GetString(150344)].ToString());
                    secondSlot.NextTime = (int)(ParseLong(times[StringTable.GetString(150358)].ToString()) / 1000L);
                    secondSlot.Interval = ParseInt(secondSlotData[StringTable.GetString(150378)].ToString());
                    secondSlot.Maximum = ParseInt(secondSlotData[StringTable.GetString(150406)].ToString());
                    secondSlot.Step = ParseInt(secondSlotData[StringTable.GetString(150420)].ToString());
                    result.SecondSlot = secondSlot;

                    ASObject thirdSlotData = (ASObject)actions[StringTable.GetString(150432)];
                    ActionSlot thirdSlot = new ActionSlot();
                    thirdSlot.Current = ParseInt(thirdSlotData[StringTable.GetString(150462)].ToString());
                    thirdSlot.NextTime = (int)(ParseLong(times[StringTable.GetString(150476)].ToString()) / 1000L);
                    thirdSlot.Interval = ParseInt(thirdSlotData[StringTable.GetString(150496)].ToString());
                    thirdSlot.Maximum = ParseInt(thirdSlotData[StringTable.GetString(150524)].ToString());
                    thirdSlot.Step = ParseInt(thirdSlotData[StringTable.GetString(150538)].ToString());
                    result.ThirdSlot = thirdSlot;

                    ASObject firstCostData = (ASObject)actions[StringTable.GetString(150550)];
                    ActionCost firstCost = new ActionCost();
                    firstCost.Current = ParseInt(firstCostData[StringTable.GetString(150568)].ToString());
                    // Like the slots, each cost takes NextTime from the shared times object, converted
                    // to whole seconds.
                    firstCost.NextTime = (int)(ParseLong(times[StringTable.GetString(150582)].ToString()) / 1000L);
                    firstCost.Step = ParseInt(firstCostData[StringTable.GetString(150602)].ToString());
                    firstCost.Maximum = ParseInt(firstCostData[StringTable.GetString(150626)].ToString());
                    firstCost.Interval = ParseInt(firstCostData[StringTable.GetString(150640)].ToString());
                    result.FirstCost = firstCost;

                    ASObject secondCostData = (ASObject)actions[StringTable.GetString(150652)];
                    ActionCost secondCost = new ActionCost();
                    secondCost.Current = ParseInt(secondCostData[StringTable.GetString(150670)].ToString());
                    secondCost.NextTime = (int)(ParseLong(times[StringTable.GetString(150684)].ToString()) / 1000L);
                    secondCost.Step = ParseInt(secondCostData[StringTable.GetString(150704)].ToString());
                    secondCost.Maximum = ParseInt(secondCostData[StringTable.GetString(150728)].ToString());
                    secondCost.Interval = ParseInt(secondCostData[StringTable.GetString(150742)].ToString());
                    result.SecondCost = secondCost;

                    ASObject thirdCostData = (ASObject)actions[StringTable.GetString(150754)];
                    ActionCost thirdCost = new ActionCost();
                    thirdCost.Current = ParseInt(thirdCostData[StringTable.GetString(150774)].ToString());
                    thirdCost.NextTime = (int)(ParseLong(times[StringTable.GetString(150788)].ToString()) / 1000L);
                    thirdCost.Step = ParseInt(thirdCostData[StringTable.GetString(150808)].ToString());
                    thirdCost.Maximum = ParseInt(thirdCostData[StringTable.GetString(150832)].ToString());
                    thirdCost.Interval = ParseInt(thirdCostData[StringTable.GetString(150846)].ToString());
                    result.ThirdCost = thirdCost;
                }
            }
            catch (Exception ex)
            {
                ConcatStrings(GetExceptionMessage(ex), GetExceptionStackTrace(ex));
            }
            // The returned context is the reused or newly created one, with every section that
            // parsed applied.
            return result;
        }
    }
}
