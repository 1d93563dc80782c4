/*
 * Turns one decoded AMF login reply into the fields of an account's request context and into
 * several per-account lookup tables, all inside the single static method FillRecord. The reply is
 * read top to bottom. A few required profile, stats and state reads run outside any try block,
 * while each optional section sits in its own try, so a malformed section is skipped and later
 * sections still run. Lists on the context are cleared before being refilled, so each call
 * replaces rather than appends, except for the shared member list, which only grows. The finished
 * context reaches StoreContext only when every required read succeeds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using FluorineFx;

namespace App.Remoting
{
	internal partial class AmfRemotingClient
	{
		/// <summary>
		/// Parses response into target for the account identified by key. response must be a
		/// Dictionary&lt;string, object&gt; and target a Core.RequestContext, otherwise the casts
		/// throw InvalidCastException out of the method. Failures in the presence check, the
		/// top-level lookups, the fixed profile and stats fields, the mapping array read and the
		/// final status read are not caught here, so the caller sees them and StoreContext is never
		/// reached. Every other section fails locally.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void FillRecord(object key, object response, object target)
		{
			Dictionary<string, object> data = (Dictionary<string, object>)response;
			// When the reply lacks this key the method throws before touching the context or any
			// table, so a rejected reply leaves earlier state as it was.
			if (!data.ContainsKey(Resources.StringTable.GetString(135858)))
			{
				throw new Exception(Resources.StringTable.GetString(135870));
			}
			// profile, stats and state are read once here and reused by later sections. These
			// reads are outside any try, so a reply missing one of them aborts the whole method.
			ASObject profile = (ASObject)data[Resources.StringTable.GetString(135934)];
			ASObject stats = (ASObject)profile[Resources.StringTable.GetString(135946)];
			ASObject state = (ASObject)data[Resources.StringTable.GetString(135974)];
			Core.RequestContext context = (Core.RequestContext)target;
			// ServerId is required and its failure propagates, while the ObjectId read that
			// follows is optional and keeps its old value when it fails.
			context.ServerId = ParseInt(data[Resources.StringTable.GetString(135994)].ToString());
			try
			{
				context.ObjectId = ParseInt(profile[Resources.StringTable.GetString(136038)].ToString());
			}
			catch
			{
			}
			// SessionName is also required; it sits outside any try, like ServerId.
			context.SessionName = data[Resources.StringTable.GetString(136062)].ToString();
			// The session entry for key is always dropped first and is re-added below only when
			// the reply carries the session field, so a reply without it leaves the account with
			// no entry.
			if (TableContainsKey(Config.ConfigKeys.ResponseTokens, key))
			{
				RemoveHashtableKey(Config.ConfigKeys.ResponseTokens, key);
			}
			if (data.ContainsKey(Resources.StringTable.GetString(136084)))
			{
				if (TableContainsKey(Config.ConfigKeys.ResponseTokens, key))
				{
					RemoveHashtableKey(Config.ConfigKeys.ResponseTokens, key);
				}
				TableAddEntry(Config.ConfigKeys.ResponseTokens, key, data[Resources.StringTable.GetString(136106)].ToString());
			}
			// ApplyItem receives the raw response rather than the context, and it runs after the
			// session table has been updated for this key.
			ApplyItem(key, response);
			// LoginTime is stamped before any optional section runs.
			context.LoginTime = GetCurrentTime();

			try
			{
				// Notice, server name and server code share one try, so if Notice fails the server
				// values are not updated either. The server values go to Settings rather than
				// to this context.
				context.Notice = data[Resources.StringTable.GetString(136128)].ToString();
				ASObject server = (ASObject)data[Resources.StringTable.GetString(136164)];
				Settings.ServerName = server[Resources.StringTable.GetString(136202)].ToString();
				Settings.ServerCode = ParseInt(server[Resources.StringTable.GetString(136210)].ToString());
			}
			catch
			{
			}
			try
			{
				// GuildName is read only after GuildId parses, so a bad id leaves both unchanged.
				context.GuildId = ParseInt(profile[Resources.StringTable.GetString(136222)].ToString());
				context.GuildName = profile[Resources.StringTable.GetString(136240)].ToString();
			}
			catch
			{
			}
			try
			{
				// The reply value is lowercased before AreStringsEqual compares it. On failure
				// IsEnabled keeps its previous value.
				context.IsEnabled = AreStringsEqual(ToLowerText(data[Resources.StringTable.GetString(136262)].ToString()), Resources.StringTable.GetString(136292));
			}
			catch
			{
			}
			try
			{
				// IsVerified is only ever set to true here. When either comparison fails or a
				// field is missing, it keeps whatever value the context already had.
				ASObject verification = (ASObject)data[Resources.StringTable.GetString(136304)];
				verification = (ASObject)verification[Resources.StringTable.GetString(136328)];
				if (AreStringsEqual(ToLowerText(verification[Resources.StringTable.GetString(136338)].ToString()), Resources.StringTable.GetString(136358))
					&& AreStringsEqual(ToLowerText(verification[Resources.StringTable.GetString(136370)].ToString()), Resources.StringTable.GetString(136400)))
				{
					context.IsVerified = true;
				}
			}
			catch
			{
			}
			try
			{
				// Both arrays are read before ClearList, so a missing array leaves the previous
				// Entries untouched. A failure inside the loop leaves a partly refilled list.
				object[] entries = (object[])data[Resources.StringTable.GetString(136414)];
				object[] checkedIds = (object[])data[Resources.StringTable.GetString(136450)];
				ClearList(context.Entries);
				for (int i = 0; i < entries.Length; i++)
				{
					ASObject entryData = (ASObject)entries[i];
					Core.RecordItem entry = new Core.RecordItem();
					entry.Id = ParseInt(entryData[Resources.StringTable.GetString(136494)].ToString());
					// Each entry scans every checked id, so the cost is entries times ids, and
					// duplicate ids just set the flag again. Example: entries 3 and 5 with checked
					// ids [5, 5] leave 3 unchecked and mark 5 checked.
					for (int j = 0; j < checkedIds.Length; j++)
					{
						if (ParseInt(checkedIds[j].ToString()) == entry.Id)
						{
							entry.IsChecked = true;
						}
					}
					AddToArrayList(context.Entries, entry);
				}
			}
			catch
			{
			}
			try
			{
				object[] achievements = (object[])data[Resources.StringTable.GetString(136508)];
				ClearList(context.Achievements);
				for (int i = 0; i < achievements.Length; i++)
				{
					ASObject achievementData = (ASObject)achievements[i];
					Core.RecordItem achievement = new Core.RecordItem();
					achievement.Id = ParseInt(achievementData[Resources.StringTable.GetString(136528)].ToString());
					// An achievement counts as checked when two of its fields have equal string
					// forms under AreStringsEqual, for example "10" and "10".
					achievement.IsChecked = AreStringsEqual(achievementData[Resources.StringTable.GetString(136542)].ToString(), achievementData[Resources.StringTable.GetString(136574)].ToString());
					AddToArrayList(context.Achievements, achievement);
				}
			}
			catch
			{
			}
			try
			{
				ASObject options = (ASObject)data[Resources.StringTable.GetString(136610)];
				// The three option flags are only raised here, never cleared, so a true value from
				// an earlier call survives a reply that no longer matches.
				if (AreStringsEqual(ToLowerText(options[Resources.StringTable.GetString(136638)].ToString()), Resources.StringTable.GetString(136674)))
				{
					context.IsOptionOne = true;
				}
				if (AreStringsEqual(ToLowerText(options[Resources.StringTable.GetString(136686)].ToString()), Resources.StringTable.GetString(136722)))
				{
					context.IsOptionTwo = true;
				}
				if (AreStringsEqual(ToLowerText(options[Resources.StringTable.GetString(136734)].ToString()), Resources.StringTable.GetString(136770)))
				{
					context.IsOptionThree = true;
				}
				// OptionLevel is set before the expiry read, so a later failure in this block
				// still leaves the new level in place.
				context.OptionLevel = ParseInt(options[Resources.StringTable.GetString(136782)].ToString());
				object[] optionNames = (object[])options[Resources.StringTable.GetString(136816)];
				// The parsed value is divided by 1000 and truncated to int, e.g. 1234567 becomes
				// 1234.
				context.ExpireTime = (int)(ParseDouble(options[Resources.StringTable.GetString(136844)].ToString()) / 1000d);
				// OptionNames is cleared only after the level and expiry reads succeed, so a
				// failure before this point keeps the old names.
				ClearList(context.OptionNames);
				for (int i = 0; i < optionNames.Length; i++)
				{
					AddToArrayList(context.OptionNames, optionNames[i].ToString());
				}
			}
			catch (Exception ex)
			{
				// The message and stack trace are joined with ConcatStrings and the method moves on
				// to the next section.
				ConcatStrings(GetExceptionMessage(ex), GetExceptionStackTrace(ex));
			}
			try
			{
				// Records follows the clear-then-append pattern. An error partway keeps the
				// records already added and drops the rest.
				object[] records = (object[])data[Resources.StringTable.GetString(136874)];
				ClearList(context.Records);
				for (int i = 0; i < records.Length; i++)
				{
					ASObject recordData = (ASObject)records[i];
					Core.ItemRecord record = new Core.ItemRecord();
					record.Kind = ParseInt(recordData[Resources.StringTable.GetString(136896)].ToString());
					record.Count = ParseInt(recordData[Resources.StringTable.GetString(136910)].ToString());
					record.Id = ParseInt(recordData[Resources.StringTable.GetString(136924)].ToString());
					record.Level = ParseInt(recordData[Resources.StringTable.GetString(136942)].ToString());
					record.State = ParseInt(recordData[Resources.StringTable.GetString(136962)].ToString());
					AddToArrayList(context.Records, record);
				}
			}
			catch
			{
			}
			try
			{
				// The batch is fully built before it is assigned, so ActiveBatch is replaced only
				// when both fields parse.
				Core.Batch activeBatch = new Core.Batch();
				activeBatch.Id = ParseInt(state[Resources.StringTable.GetString(136986)].ToString());
				activeBatch.Target = ParseInt(state[Resources.StringTable.GetString(136994)].ToString());
				context.ActiveBatch = activeBatch;
			}
			catch
			{
			}
			try
			{
				// Score keeps its previous value when the field is missing or does not parse.
				context.Score = ParseInt(data[Resources.StringTable.GetString(137022)].ToString());
			}
			catch
			{
			}
			try
			{
				ASObject ratio = (ASObject)data[Resources.StringTable.GetString(137076)];
				context.Ratio = ParseFloat(ratio[Resources.StringTable.GetString(137108)].ToString());
			}
			catch
			{
			}
			try
			{
				// Items is cleared first and one try covers the whole loop. A single malformed
				// item stops every later item from being added, while those before it remain.
				ClearList(context.Items);
				// Each array element is cast to ASObject by the foreach, so a non-object element
				// also ends the loop.
				foreach (ASObject itemData in (object[])data[Resources.StringTable.GetString(137140)])
				{
					Pages.ItemRecord item = new Pages.ItemRecord();
					try
					{
						// Tags has its own try: a bad or missing tag array keeps the tags parsed
						// so far, and the item continues.
						object[] tags = (object[])itemData[Resources.StringTable.GetString(137166)];
						for (int i = 0; i < tags.Length; i++)
						{
							AddToArrayList(item.Tags, ParseInt(tags[i].ToString()));
						}
					}
					catch
					{
					}
					// Serial is parsed as a double and truncated, so 12.9 becomes 12.
					item.Serial = (int)ParseDouble(itemData[Resources.StringTable.GetString(137182)].ToString());
					item.Attack = ParseInt(itemData[Resources.StringTable.GetString(137190)].ToString());
					item.Defense = ParseInt(itemData[Resources.StringTable.GetString(137214)].ToString());
					item.Agility = ParseInt(itemData[Resources.StringTable.GetString(137236)].ToString());
					item.Health = ParseInt(itemData[Resources.StringTable.GetString(137256)].ToString());
					item.Level = ParseInt(itemData[Resources.StringTable.GetString(137280)].ToString());
					item.Experience = ParseDouble(itemData[Resources.StringTable.GetString(137294)].ToString());
					item.Id = ParseInt(itemData[Resources.StringTable.GetString(137312)].ToString());
					item.TypeId = ParseInt(itemData[Resources.StringTable.GetString(137320)].ToString());
					item.Cost = ParseInt(itemData[Resources.StringTable.GetString(137336)].ToString());
					item.Skill = ParseInt(itemData[Resources.StringTable.GetString(137362)].ToString());
					item.Power = ParseDouble(itemData[Resources.StringTable.GetString(137386)].ToString());
					item.Rank = ParseInt(itemData[Resources.StringTable.GetString(137402)].ToString());
					// The parsed long is divided by 1000 before the int cast, e.g. 1500000 becomes
					// 1500.
					item.CreatedTime = (int)(ParseLong(itemData[Resources.StringTable.GetString(137418)].ToString()) / 1000L);
					item.Name = itemData[Resources.StringTable.GetString(137452)].ToString();
					item.Star = ParseInt(itemData[Resources.StringTable.GetString(137464)].ToString());
					item.Rarity = ParseInt(itemData[Resources.StringTable.GetString(137480)].ToString());
					item.Grade = ParseInt(itemData[Resources.StringTable.GetString(137500)].ToString());
					item.Limit = ParseInt(itemData[Resources.StringTable.GetString(137532)].ToString());
					int maxLevel = ParseInt(itemData[Resources.StringTable.GetString(137560)].ToString());
					int maxStage = ParseInt(itemData[Resources.StringTable.GetString(137594)].ToString());
					// IsMaxed needs the level to equal maxLevel and maxStage to be 6 or 9.
					// Example: level 40, maxLevel 40 and maxStage 9 set it, while maxStage 7
					// leaves the default.
					if (maxLevel == item.Level && maxStage == 6)
					{
						item.IsMaxed = true;
					}
					if (maxLevel == item.Level && maxStage == 9)
					{
						item.IsMaxed = true;
					}
					try
					{
						// This block needs at least four slot objects. With only three, indexing
						// slots[3] throws before any slot field is set, and the item is still
						// kept.
						object[] slots = (object[])itemData[Resources.StringTable.GetString(137612)];
						ASObject firstSlot = (ASObject)slots[0];
						ASObject secondSlot = (ASObject)slots[1];
						ASObject thirdSlot = (ASObject)slots[2];
						ASObject fourthSlot = (ASObject)slots[3];
						item.Slot1Id = ParseInt(firstSlot[Resources.StringTable.GetString(137634)].ToString());
						item.Slot2Id = ParseInt(secondSlot[Resources.StringTable.GetString(137648)].ToString());
						item.Slot3Id = ParseInt(thirdSlot[Resources.StringTable.GetString(137662)].ToString());
						item.Slot4Id = ParseInt(fourthSlot[Resources.StringTable.GetString(137676)].ToString());
						item.Slot1Level = ParseInt(firstSlot[Resources.StringTable.GetString(137690)].ToString());
						item.Slot2Level = ParseInt(secondSlot[Resources.StringTable.GetString(137704)].ToString());
						item.Slot3Level = ParseInt(thirdSlot[Resources.StringTable.GetString(137718)].ToString());
						item.Slot4Level = ParseInt(fourthSlot[Resources.StringTable.GetString(137732)].ToString());
					}
					catch
					{
					}
					// Bonus is read outside the slot try, so a missing bonus aborts this item and
					// every remaining one.
					ASObject bonus = (ASObject)itemData[Resources.StringTable.GetString(137746)];
					item.Bonus = ParseDouble(bonus[Resources.StringTable.GetString(137774)].ToString());
					// The item is appended only after all of its required fields parse, so this
					// loop never adds a half-read item.
					AddToArrayList(context.Items, item);
				}
			}
			catch (Exception ex)
			{
				ConcatStrings(GetExceptionMessage(ex), GetExceptionStackTrace(ex));
			}
			// These profile and stats reads are required. A failure here escapes after all earlier
			// sections have already written into the context.
			context.Rank = ParseInt(profile[Resources.StringTable.GetString(137822)].ToString());
			// The name goes through SetItemName rather than a direct property assignment.
			SetItemName(context, profile[Resources.StringTable.GetString(137840)].ToString());
			// Level must be set before the mapping loop below, which compares against 17 +
			// context.Level.
			context.Level = ParseInt(profile[Resources.StringTable.GetString(137852)].ToString());
			context.UserId = ParseInt(profile[Resources.StringTable.GetString(137864)].ToString());
			context.Power = ParseInt(stats[Resources.StringTable.GetString(137872)].ToString());
			context.MaxPower = ParseInt(stats[Resources.StringTable.GetString(137884)].ToString());
			context.Coins = ParseInt(stats[Resources.StringTable.GetString(137898)].ToString());
			// The state value is divided by 1000 and then 21600 is subtracted, e.g. 100000000
			// gives 100000 - 21600 = 78400.
			context.ResetTime = (int)(ParseLong(state[Resources.StringTable.GetString(137910)].ToString()) / 1000L) - 21600;

			// Mappings is cleared before the array is read, and that read is outside any try. A
			// missing array therefore leaves Mappings empty and ends the method.
			ClearList(context.Mappings);
			object[] mappings = (object[])data[Resources.StringTable.GetString(137950)];
			for (int i = 0; i < mappings.Length; i++)
			{
				ASObject mappingData = (ASObject)mappings[i];
				Core.FieldMapping mapping = new Core.FieldMapping();
				// Each mapping has its own try, so a bad element is skipped and the loop continues
				// with the next one.
				try
				{
					mapping.FieldId = ParseInt(mappingData[Resources.StringTable.GetString(137970)].ToString());
					// Column, Time, Min, Max and Index are optional. If one fails, the ones after
					// it in this group stay unset, yet Value and the rest of the mapping are still
					// read.
					try
					{
						mapping.Column = ParseInt(mappingData[Resources.StringTable.GetString(137986)].ToString());
						mapping.Time = (int)(ParseLong(mappingData[Resources.StringTable.GetString(138006)].ToString()) / 1000L);
						mapping.Min = ParseInt(mappingData[Resources.StringTable.GetString(138038)].ToString());
						mapping.Max = ParseInt(mappingData[Resources.StringTable.GetString(138076)].ToString());
						try
						{
							ASObject position = (ASObject)mappingData[Resources.StringTable.GetString(138110)];
							mapping.Index = ParseInt(position[Resources.StringTable.GetString(138126)].ToString());
						}
						catch
						{
						}
					}
					catch
					{
					}
					mapping.Value = ParseInt(mappingData[Resources.StringTable.GetString(138152)].ToString());
					// HasOption only records that the key exists. IsBound and the SetItemRange
					// call also need a non-null value, and SetItemRange sees this mapping's
					// Column, or its default if that read failed.
					if (mappingData.ContainsKey(Resources.StringTable.GetString(138174)))
					{
						mapping.HasOption = true;
						if (mappingData[Resources.StringTable.GetString(138202)] != null)
						{
							mapping.IsBound = true;
							SetItemRange(context, ParseInt(mappingData[Resources.StringTable.GetString(138220)].ToString()), mapping.FieldId, mapping.Column);
						}
					}
					try
					{
						int bonusLevel = ParseInt(mappingData[Resources.StringTable.GetString(138242)].ToString());
						int bonusFlag = ParseInt(mappingData[Resources.StringTable.GetString(138254)].ToString());
						// A match ends the loop. Example: with context.Level 5, the first mapping
						// with bonus level 22 and flag 0 sets BonusValue, and neither that mapping
						// nor any later one is added to Mappings.
						if (bonusLevel == 17 + context.Level && bonusFlag == 0)
						{
							context.BonusValue = ParseInt(mappingData[Resources.StringTable.GetString(138266)].ToString());
							break;
						}
					}
					catch
					{
					}
					// UpdatedTime is stamped for each mapping just before it is appended.
					mapping.UpdatedTime = GetCurrentTime();
					AddToArrayList(context.Mappings, mapping);
				}
				catch (Exception ex)
				{
					ConcatStrings(GetExceptionMessage(ex), GetExceptionStackTrace(ex));
				}
			}

			try
			{
				// StageId through StageState are set one at a time, so a failure partway keeps the
				// earlier ones updated.
				ASObject stage = (ASObject)data[Resources.StringTable.GetString(138282)];
				context.StageId = ParseInt(stage[Resources.StringTable.GetString(138300)].ToString());
				context.StageStep = ParseInt(stage[Resources.StringTable.GetString(138324)].ToString());
				context.StageProgress = ParseInt(stage[Resources.StringTable.GetString(138346)].ToString());
				context.StageState = ParseInt(stage[Resources.StringTable.GetString(138366)].ToString());
				// The four task flags are reset only when the stage carries a task object; without
				// one they keep their previous values.
				if (stage[Resources.StringTable.GetString(138390)] != null)
				{
					ASObject task = (ASObject)stage[Resources.StringTable.GetString(138426)];
					context.TaskBActive = false;
					context.TaskCActive = false;
					context.TaskAActive = false;
					context.TaskDActive = false;
					// The comparisons are independent, so every constant that matches the type
					// string raises its flag.
					if (task.ContainsKey(Resources.StringTable.GetString(138462)))
					{
						string taskType = task[Resources.StringTable.GetString(138488)].ToString();
						if (AreStringsEqual(taskType, Resources.StringTable.GetString(138514)))
						{
							context.TaskBActive = true;
						}
						if (AreStringsEqual(taskType, Resources.StringTable.GetString(138528)))
						{
							context.TaskAActive = true;
						}
						if (AreStringsEqual(taskType, Resources.StringTable.GetString(138546)))
						{
							context.TaskCActive = true;
						}
						if (AreStringsEqual(taskType, Resources.StringTable.GetString(138562)))
						{
							context.TaskDActive = true;
						}
					}
					// Each detail object present raises its flag and sets its value regardless of
					// the type string, so several flags can be true at once.
					if (task.ContainsKey(Resources.StringTable.GetString(138580)) && task[Resources.StringTable.GetString(138596)] != null)
					{
						context.TaskCActive = true;
						ASObject detail = (ASObject)task[Resources.StringTable.GetString(138612)];
						context.TaskCValue = ParseInt(detail[Resources.StringTable.GetString(138628)].ToString());
					}
					if (task.ContainsKey(Resources.StringTable.GetString(138664)) && task[Resources.StringTable.GetString(138678)] != null)
					{
						context.TaskBActive = true;
						ASObject detail = (ASObject)task[Resources.StringTable.GetString(138692)];
						context.TaskBValue = ParseInt(detail[Resources.StringTable.GetString(138706)].ToString());
					}
					if (task.ContainsKey(Resources.StringTable.GetString(138742)) && task[Resources.StringTable.GetString(138760)] != null)
					{
						context.TaskAActive = true;
						ASObject detail = (ASObject)task[Resources.StringTable.GetString(138778)];
						context.TaskAValue = ParseInt(detail[Resources.StringTable.GetString(138796)].ToString());
					}
					if (task.ContainsKey(Resources.StringTable.GetString(138832)) && task[Resources.StringTable.GetString(138850)] != null)
					{
						context.TaskDActive = true;
						ASObject detail = (ASObject)task[Resources.StringTable.GetString(138868)];
						context.TaskDValue = ParseInt(detail[Resources.StringTable.GetString(138886)].ToString());
					}
				}
			}
			catch (Exception ex)
			{
				ConcatStrings(GetExceptionMessage(ex), GetExceptionStackTrace(ex));
			}

			// Leader is cleared before parsing, so a failed read leaves null rather than a leader
			// from an earlier reply.
			context.Leader = null;
			try
			{
				ASObject leaderData = (ASObject)state[Resources.StringTable.GetString(138922)];
				Core.RequestContext leader = new Core.RequestContext();
				leader.UserId = ParseInt(leaderData[Resources.StringTable.GetString(138934)].ToString());
				leader.Level = ParseInt(leaderData[Resources.StringTable.GetString(138942)].ToString());
				SetItemName(leader, leaderData[Resources.StringTable.GetString(138954)].ToString());
				context.Leader = leader;
			}
			catch
			{
			}
			try
			{
				// The member list is shared per key through MemberLists and is never cleared here.
				// Ids accumulate across calls, and ArrayListContains keeps repeats out.
				ArrayList members = (ArrayList)GetHashtableValue(Core.ServiceKeys.MemberLists, key);
				// A null result also covers a key stored with a null value, which is why any
				// existing entry is removed before the new list is added.
				if (members == null)
				{
					members = new ArrayList();
					if (TableContainsKey(Core.ServiceKeys.MemberLists, key))
					{
						RemoveHashtableKey(Core.ServiceKeys.MemberLists, key);
					}
					TableAddEntry(Core.ServiceKeys.MemberLists, key, members);
				}
				// New members carry only UserId and IsDefault. Whether an id already counts as
				// present depends on how ArrayListContains compares RequestContext objects.
				object[] memberIds = (object[])data[Resources.StringTable.GetString(138966)];
				for (int i = 0; i < memberIds.Length; i++)
				{
					Core.RequestContext member = new Core.RequestContext();
					member.UserId = ParseInt(memberIds[i].ToString());
					member.IsDefault = true;
					if (!ArrayListContains(members, member))
					{
						AddToArrayList(members, member);
					}
				}
			}
			catch (Exception ex)
			{
				ConcatStrings(GetExceptionMessage(ex), GetExceptionStackTrace(ex));
			}
			try
			{
				// CurrentItem is reset first, so it ends up null when the state has no item and
				// the leader case below does not apply.
				context.CurrentItem = null;
				if (state[Resources.StringTable.GetString(138988)] != null)
				{
					// This reads the same fields as the items loop but takes IsLocked instead of
					// Star, Rarity, Grade limits and IsMaxed.
					ASObject itemData = (ASObject)state[Resources.StringTable.GetString(139006)];
					Pages.ItemRecord item = new Pages.ItemRecord();
					item.Serial = (int)ParseDouble(itemData[Resources.StringTable.GetString(139024)].ToString());
					item.Attack = ParseInt(itemData[Resources.StringTable.GetString(139032)].ToString());
					item.Defense = ParseInt(itemData[Resources.StringTable.GetString(139056)].ToString());
					item.Agility = ParseInt(itemData[Resources.StringTable.GetString(139078)].ToString());
					item.Health = ParseInt(itemData[Resources.StringTable.GetString(139098)].ToString());
					item.Level = ParseInt(itemData[Resources.StringTable.GetString(139122)].ToString());
					item.Experience = ParseDouble(itemData[Resources.StringTable.GetString(139136)].ToString());
					item.Id = ParseInt(itemData[Resources.StringTable.GetString(139154)].ToString());
					item.TypeId = ParseInt(itemData[Resources.StringTable.GetString(139162)].ToString());
					item.Cost = ParseInt(itemData[Resources.StringTable.GetString(139178)].ToString());
					item.Skill = ParseInt(itemData[Resources.StringTable.GetString(139204)].ToString());
					item.Power = ParseDouble(itemData[Resources.StringTable.GetString(139228)].ToString());
					item.Rank = ParseInt(itemData[Resources.StringTable.GetString(139244)].ToString());
					item.CreatedTime = (int)(ParseLong(itemData[Resources.StringTable.GetString(139260)].ToString()) / 1000L);
					item.Name = itemData[Resources.StringTable.GetString(139294)].ToString();
					// IsLocked is a lowercase text comparison, so a missing field throws and
					// leaves CurrentItem null.
					item.IsLocked = AreStringsEqual(ToLowerText(itemData[Resources.StringTable.GetString(139306)].ToString()), Resources.StringTable.GetString(139334));
					item.Grade = ParseInt(itemData[Resources.StringTable.GetString(139346)].ToString());
					context.CurrentItem = item;
					// SetItemCount and SetItemIndex receive only the item id.
					SetItemCount(context, item.Id);
					SetItemIndex(context, item.Id);
				}
				else if (context.Leader != null && ((Core.RequestContext)context.Leader).UserId == -200)
				{
					// This placeholder with Id and TypeId -200 is used when the state has no item
					// but the leader parsed above has UserId -200, so it relies on the leader
					// section running first.
					Pages.ItemRecord placeholder = new Pages.ItemRecord();
					placeholder.Id = -200;
					placeholder.TypeId = -200;
					placeholder.Name = Resources.StringTable.GetString(139378);
					context.CurrentItem = placeholder;
				}
			}
			catch (Exception ex)
			{
				ConcatStrings(GetExceptionMessage(ex), GetExceptionStackTrace(ex));
			}
			try
			{
				// Both lists are cleared only when the array is non-null, so a null array keeps
				// the previous batches.
				object[] batches = (object[])data[Resources.StringTable.GetString(139386)];
				if (batches != null)
				{
					ClearList(context.BatchItems);
					ClearList(context.Batches);
					for (int i = 0; i < batches.Length; i++)
					{
						Core.Batch batch = new Core.Batch();
						ASObject batchData = (ASObject)batches[i];
						// The nested item is optional. When it is absent, batch.Item is not
						// assigned and nothing is added to BatchItems.
						if (batchData.ContainsKey(Resources.StringTable.GetString(139412)) && batchData[Resources.StringTable.GetString(139430)] != null)
						{
							ASObject itemData = (ASObject)batchData[Resources.StringTable.GetString(139448)];
							Pages.ItemRecord item = new Pages.ItemRecord();
							item.Serial = (int)ParseDouble(itemData[Resources.StringTable.GetString(139466)].ToString());
							item.Attack = ParseInt(itemData[Resources.StringTable.GetString(139474)].ToString());
							item.Defense = ParseInt(itemData[Resources.StringTable.GetString(139498)].ToString());
							item.Agility = ParseInt(itemData[Resources.StringTable.GetString(139520)].ToString());
							item.Health = ParseInt(itemData[Resources.StringTable.GetString(139540)].ToString());
							item.Level = ParseInt(itemData[Resources.StringTable.GetString(139564)].ToString());
							item.Experience = ParseDouble(itemData[Resources.StringTable.GetString(139578)].ToString());
							item.Id = ParseInt(itemData[Resources.StringTable.GetString(139596)].ToString());
							item.TypeId = ParseInt(itemData[Resources.StringTable.GetString(139604)].ToString());
							item.Cost = ParseInt(itemData[Resources.StringTable.GetString(139620)].ToString());
							item.Skill = ParseInt(itemData[Resources.StringTable.GetString(139646)].ToString());
							item.Power = ParseDouble(itemData[Resources.StringTable.GetString(139670)].ToString());
							item.Rank = ParseInt(itemData[Resources.StringTable.GetString(139686)].ToString());
							item.CreatedTime = (int)(ParseLong(itemData[Resources.StringTable.GetString(139702)].ToString()) / 1000L);
							item.Name = itemData[Resources.StringTable.GetString(139736)].ToString();
							item.IsLocked = AreStringsEqual(ToLowerText(itemData[Resources.StringTable.GetString(139748)].ToString()), Resources.StringTable.GetString(139776));
							item.Grade = ParseInt(itemData[Resources.StringTable.GetString(139788)].ToString());
							batch.Item = item;
							AddToArrayList(context.BatchItems, item);
							// Batch items call SetItemCount but not SetItemIndex.
							SetItemCount(context, item.Id);
						}
						batch.Id = ParseInt(batchData[Resources.StringTable.GetString(139820)].ToString());
						batch.Kind = ParseInt(batchData[Resources.StringTable.GetString(139828)].ToString());
						// Integer division truncates toward zero. So -1000 gives -1 and takes the
						// current time plus 7200, -500 gives 0 and yields 7200, and 5000000 gives
						// 5000 and yields 12200.
						int endTime = (int)(ParseLong(batchData[Resources.StringTable.GetString(139842)].ToString()) / 1000L);
						if (endTime < 0)
						{
							batch.EndTime = GetCurrentTime() + 7200;
						}
						else
						{
							batch.EndTime = 7200 + endTime;
						}
						batch.StartTime = (int)(ParseLong(batchData[Resources.StringTable.GetString(139880)].ToString()) / 1000L);
						batch.Count = ParseInt(batchData[Resources.StringTable.GetString(139904)].ToString());
						batch.State = ParseInt(batchData[Resources.StringTable.GetString(139922)].ToString());
						// A state of -1 is stored as -100; other values pass through unchanged.
						if (batch.State == -1)
						{
							batch.State = -100;
						}
						AddToArrayList(context.Batches, batch);
					}
				}
			}
			catch (Exception ex)
			{
				ConcatStrings(GetExceptionMessage(ex), GetExceptionStackTrace(ex));
			}
			try
			{
				// Pending lists follow the same rule as the batches: they are cleared only when
				// the array is present.
				object[] pending = (object[])data[Resources.StringTable.GetString(139948)];
				if (pending != null)
				{
					ClearList(context.PendingItems);
					ClearList(context.PendingBatches);
					for (int i = 0; i < pending.Length; i++)
					{
						ASObject batchData = (ASObject)pending[i];
						Core.Batch batch = new Core.Batch();
						if (batchData.ContainsKey(Resources.StringTable.GetString(139986)) && batchData[Resources.StringTable.GetString(140004)] != null)
						{
							ASObject itemData = (ASObject)batchData[Resources.StringTable.GetString(140022)];
							Pages.ItemRecord item = new Pages.ItemRecord();
							item.Serial = (int)ParseDouble(itemData[Resources.StringTable.GetString(140040)].ToString());
							item.Attack = ParseInt(itemData[Resources.StringTable.GetString(140048)].ToString());
							item.Defense = ParseInt(itemData[Resources.StringTable.GetString(140072)].ToString());
							item.Agility = ParseInt(itemData[Resources.StringTable.GetString(140094)].ToString());
							item.Health = ParseInt(itemData[Resources.StringTable.GetString(140114)].ToString());
							item.Level = ParseInt(itemData[Resources.StringTable.GetString(140138)].ToString());
							item.Experience = ParseDouble(itemData[Resources.StringTable.GetString(140152)].ToString());
							item.Id = ParseInt(itemData[Resources.StringTable.GetString(140170)].ToString());
							item.TypeId = ParseInt(itemData[Resources.StringTable.GetString(140178)].ToString());
							item.Cost = ParseInt(itemData[Resources.StringTable.GetString(140194)].ToString());
							item.Skill = ParseInt(itemData[Resources.StringTable.GetString(140220)].ToString());
							item.Power = ParseDouble(itemData[Resources.StringTable.GetString(140244)].ToString());
							item.Rank = ParseInt(itemData[Resources.StringTable.GetString(140260)].ToString());
							item.CreatedTime = (int)(ParseLong(itemData[Resources.StringTable.GetString(140276)].ToString()) / 1000L);
							item.Name = itemData[Resources.StringTable.GetString(140310)].ToString();
							item.IsLocked = AreStringsEqual(ToLowerText(itemData[Resources.StringTable.GetString(140322)].ToString()), Resources.StringTable.GetString(140350));
							item.Grade = ParseInt(itemData[Resources.StringTable.GetString(140362)].ToString());
							batch.Item = item;
							AddToArrayList(context.PendingItems, item);
							SetItemCount(context, item.Id);
							SetItemIndex(context, item.Id);
						}
						// When both optional objects exist, this placeholder replaces the item set
						// just above, although that item stays in PendingItems.
						if (batchData.ContainsKey(Resources.StringTable.GetString(140394)) && batchData[Resources.StringTable.GetString(140410)] != null)
						{
							_ = (ASObject)batchData[Resources.StringTable.GetString(140426)];
							Pages.ItemRecord placeholder = new Pages.ItemRecord();
							placeholder.Id = -200;
							placeholder.TypeId = -200;
							placeholder.Name = Resources.StringTable.GetString(140442);
							batch.Item = placeholder;
						}
						batch.Id = ParseInt(batchData[Resources.StringTable.GetString(140450)].ToString());
						batch.Kind = ParseInt(batchData[Resources.StringTable.GetString(140458)].ToString());
						// EndTime subtracts 21600 after the division, e.g. 50000000 gives 50000 -
						// 21600 = 28400.
						batch.EndTime = (int)(ParseLong(batchData[Resources.StringTable.GetString(140472)].ToString()) / 1000L) - 21600;
						batch.Stage = ParseInt(batchData[Resources.StringTable.GetString(140512)].ToString());
						batch.Target = ParseInt(batchData[Resources.StringTable.GetString(140546)].ToString());
						AddToArrayList(context.PendingBatches, batch);
					}
				}
			}
			catch (Exception ex)
			{
				ConcatStrings(GetExceptionMessage(ex), GetExceptionStackTrace(ex));
			}
			try
			{
				object[] counters = (object[])data[Resources.StringTable.GetString(140574)];
				if (counters != null)
				{
					// Counters is cleared, then filled with boxed int id to int value pairs. A
					// failure partway leaves a partly filled table.
					ClearTable(context.Counters);
					for (int i = 0; i < counters.Length; i++)
					{
						ASObject counter = (ASObject)counters[i];
						TableAddEntry(context.Counters, ParseInt(counter[Resources.StringTable.GetString(140594)].ToString()), ParseInt(counter[Resources.StringTable.GetString(140616)].ToString()));
					}
				}
			}
			catch (Exception ex)
			{
				ConcatStrings(GetExceptionMessage(ex), GetExceptionStackTrace(ex));
			}
			try
			{
				ASObject timers = (ASObject)data[Resources.StringTable.GetString(140626)];
				// Each timer, slot and cost object is assigned to the context as soon as it is
				// built. A failure partway leaves the earlier ones new and the later ones from the
				// previous state.
				if (timers != null)
				{
					ASObject timerData = (ASObject)timers[Resources.StringTable.GetString(140650)];
					Core.ActionTimer timer = new Core.ActionTimer();
					timer.Maximum = ParseInt(timerData[Resources.StringTable.GetString(140676)].ToString());
					timer.NextTime = (int)(ParseLong(timerData[Resources.StringTable.GetString(140690)].ToString()) / 1000L);
					timer.Current = ParseInt(timerData[Resources.StringTable.GetString(140710)].ToString());
					timer.Interval = ParseInt(timerData[Resources.StringTable.GetString(140734)].ToString());
					timer.Step = ParseInt(timerData[Resources.StringTable.GetString(140760)].ToString());
					timer.Limit = ParseInt(timerData[Resources.StringTable.GetString(140774)].ToString());
					context.Timer = timer;

					ASObject firstSlotData = (ASObject)timers[Resources.StringTable.GetString(140786)];
					Core.ActionSlot firstSlot = new Core.ActionSlot();
					firstSlot.Current = ParseInt(firstSlotData[Resources.StringTable.GetString(140810)].ToString());
					firstSlot.NextTime = (int)(ParseLong(timerData[Resources.StringTable.GetString(140824)].ToString()) / 1000L);
					firstSlot.Interval = ParseInt(firstSlotData[Resources.StringTable.GetString(140844)].ToString());
					firstSlot.Maximum = ParseInt(firstSlotData[Resources.StringTable.GetString(140872)].ToString());
					firstSlot.Step = ParseInt(firstSlotData[Resources.StringTable.GetString(140886)].ToString());
					context.FirstSlot = firstSlot;

					ASObject secondSlotData = (ASObject)timers[Resources.StringTable.GetString(140898)];
					Core.ActionSlot secondSlot = new Core.ActionSlot();
					secondSlot.Current = ParseInt(secondSlotData[Resources.StringTable.GetString(140920)].ToString());
					secondSlot.NextTime = (int)(ParseLong(timerData[Resources.StringTable.GetString(140934)].ToString()) / 1000L);
					secondSlot.Interval = ParseInt(secondSlotData[Resources.StringTable.GetString(140954)].ToString());
					secondSlot.Maximum = ParseInt(secondSlotData[Resources.StringTable.GetString(140982)].ToString());
					secondSlot.Step = ParseInt(secondSlotData[Resources.StringTable.GetString(140996)].ToString());
					context.SecondSlot = secondSlot;

					ASObject thirdSlotData = (ASObject)timers[Resources.StringTable.GetString(141008)];
					Core.ActionSlot thirdSlot = new Core.ActionSlot();
					thirdSlot.Current = ParseInt(thirdSlotData[Resources.StringTable.GetString(141038)].ToString());
					thirdSlot.NextTime = (int)(ParseLong(timerData[Resources.StringTable.GetString(141052)].ToString()) / 1000L);
					thirdSlot.Interval = ParseInt(thirdSlotData[Resources.StringTable.GetString(141072)].ToString());
					thirdSlot.Maximum = ParseInt(thirdSlotData[Resources.StringTable.GetString(141100)].ToString());
					thirdSlot.Step = ParseInt(thirdSlotData[Resources.StringTable.GetString(141114)].ToString());
					context.ThirdSlot = thirdSlot;

					ASObject firstCostData = (ASObject)timers[Resources.StringTable.GetString(141126)];
					Core.ActionCost firstCost = new Core.ActionCost();
					firstCost.Current = ParseInt(firstCostData[Resources.StringTable.GetString(141144)].ToString());
					firstCost.NextTime = (int)(ParseLong(timerData[Resources.StringTable.GetString(141158)].ToString()) / 1000L);
					firstCost.Step = ParseInt(firstCostData[Resources.StringTable.GetString(141178)].ToString());
					firstCost.Maximum = ParseInt(firstCostData[Resources.StringTable.GetString(141202)].ToString());
					firstCost.Interval = ParseInt(firstCostData[Resources.StringTable.GetString(141216)].ToString());
					context.FirstCost = firstCost;

					ASObject secondCostData = (ASObject)timers[Resources.StringTable.GetString(141228)];
					Core.ActionCost secondCost = new Core.ActionCost();
					secondCost.Current = ParseInt(secondCostData[Resources.StringTable.GetString(141246)].ToString());
					secondCost.NextTime = (int)(ParseLong(timerData[Resources.StringTable.GetString(141260)].ToString()) / 1000L);
					secondCost.Step = ParseInt(secondCostData[Resources.StringTable.GetString(141280)].ToString());
					secondCost.Maximum = ParseInt(secondCostData[Resources.StringTable.GetString(141304)].ToString());
					secondCost.Interval = ParseInt(secondCostData[Resources.StringTable.GetString(141318)].ToString());
					context.SecondCost = secondCost;

					ASObject thirdCostData = (ASObject)timers[Resources.StringTable.GetString(141330)];
					Core.ActionCost thirdCost = new Core.ActionCost();
					thirdCost.Current = ParseInt(thirdCostData[Resources.StringTable.GetString(141350)].ToString());
					thirdCost.NextTime = (int)(ParseLong(timerData[Resources.StringTable.GetString(141364)].ToString()) / 1000L);
					thirdCost.Step = ParseInt(thirdCostData[Resources.StringTable.GetString(141384)].ToString());
					thirdCost.Maximum = ParseInt(thirdCostData[Resources.StringTable.GetString(141408)].ToString());
					thirdCost.Interval = ParseInt(thirdCostData[Resources.StringTable.GetString(141422)].ToString());
					context.ThirdCost = thirdCost;
				}
			}
			catch (Exception ex)
			{
				ConcatStrings(GetExceptionMessage(ex), GetExceptionStackTrace(ex));
			}
			// Status is required, and its failure escapes before the tables below and StoreContext
			// are updated.
			context.Status = ParseInt(data[Resources.StringTable.GetString(141434)].ToString());
			// The user id is recorded only the first time key is seen, so a later reply with a
			// different UserId does not overwrite it.
			if (!TableContainsKey(Core.ServiceKeys.UserIds, key))
			{
				TableAddEntry(Core.ServiceKeys.UserIds, key, context.UserId);
			}
			// IsDefault is recomputed on every call from whether key is in DefaultCode.
			if (ArrayListContains(Config.ConfigKeys.DefaultCode, key))
			{
				context.IsDefault = true;
			}
			else
			{
				context.IsDefault = false;
			}
			// StoreContext runs last, so only a reply that passed every required read is stored for
			// key.
			StoreContext(key, context);
		}
	}
}
