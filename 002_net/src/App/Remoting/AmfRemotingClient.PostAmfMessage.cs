/*
 * Three static methods each send one AMF3 remoting call and differ only in the arguments they pack
 * and what they return from the reply. Each picks a settings table and a service address from
 * lists in Config.ConfigKeys keyed by a. It then serializes a one-body message with two required
 * headers and posts it through PostAmfRequest. The first reply body is decoded as an ASObject and
 * handed to ApplyItem before the method returns. Every exception inside a method is caught, so
 * callers get null, or nothing, instead of an exception.
 */
using System.Collections;
using System.IO;
using net.zaltaro.common;

using FluorineFx;
using FluorineFx.AMF3;
using FluorineFx.IO;
using System.Runtime.CompilerServices;

namespace App.Remoting
{
    partial class AmfRemotingClient
    {
        #region PostAmfMessageList() PostAmfMessage() PostAmfMessageResult()
        /// <summary>
        /// Sends b as the single call argument and returns the integers read from each entry of one
        /// array field in the reply. On any failure, including a missing field or an entry that
        /// does not parse, it returns null rather than a partial list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ArrayList PostAmfMessageList(object a, object b)
        {
            try
            {
                Hashtable g = null;
                // Membership of a in DefaultCode picks table PrimaryHeaders, otherwise SecondaryHeaders; the chosen table
                // is used only as the last argument of PostAmfRequest.
                if (ArrayListContains(Config.ConfigKeys.DefaultCode, a))
                    g = (Hashtable)GetHashtableValue(Config.ConfigKeys.PrimaryHeaders, a);
                else 
                    g = (Hashtable)GetHashtableValue(Config.ConfigKeys.SecondaryHeaders, a);

                string c = Resources.StringTable.GetString(171024);
                // The replacements run in this order, and each works on the result of the one
                // before. When a is in several lists, every matching substitution applies; when it
                // is in none, the base address is used unchanged.
                if (ArrayListContains(Config.ConfigKeys.DefaultCode, a))
                    c = (string)ReplaceText(c, Resources.StringTable.GetString(171114), Resources.StringTable.GetString(171154));
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesA, a))
                    c = (string)ReplaceText(c, Resources.StringTable.GetString(171206), Resources.StringTable.GetString(171236));
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesB, a))
                    c = (string)ReplaceText(c, Resources.StringTable.GetString(171272), Resources.StringTable.GetString(171302));
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesC, a))
                    c = (string)ReplaceText(c, Resources.StringTable.GetString(171338), Resources.StringTable.GetString(171368));

                var g1 = new MemoryStream();
                var g2 = new AMFSerializer(g1);
                // Version 3 makes the serializer write the message in AMF3.
                var g3 = new AMFMessage(3);
                var g4 = new AMFBody();
                var g5 = new ArrayList();
                int e = 0;

                g4.Target = Resources.StringTable.GetString(171404);
                // e stays 0, so every call carries the same response id, and the reply is read
                // from Bodies[0] rather than matched by that id.
                g4.Response = (string)ConcatPair(Resources.StringTable.GetString(171462), e);
                Core.RequestContext context = (Core.RequestContext)GetStoredContext(a);
                // A null b becomes an empty string, so the argument list always holds exactly one
                // item.
                AddToArrayList(g5, b ?? "");
                g4.Content = g5;
                g3.AddBody(g4);
                // Both headers are marked must-understand. The first carries the SessionId value for a
                // as text, and the second carries the SessionKey field of the context decoded from a.
                // ToString throws when SessionId has no value, which ends the call with null.
                var g6 = new AMFHeader(Resources.StringTable.GetString(171468), true, GetHashtableValue(Config.ConfigKeys.SessionId, a).ToString());
                g3.AddHeader(g6);
                var g7 = new AMFHeader(Resources.StringTable.GetString(171492), true, context.SessionKey);
                g3.AddHeader(g7);
                // The writer is flushed before ToByteArray reads g1, so the whole serialized
                // message is in the stream when it is posted.
                g2.WriteMessage(g3);
                FlushWriter(g2);

                HTTPResult result = (HTTPResult)PostAmfRequest(c, ToByteArray(g1), false, true, HttpOptions.DefaultTimeout, null, g);
                // Writer and stream are closed only after the post returns; if the post throws,
                // they are never closed here.
                CloseWriter(g2);
                CloseStream(g1);
                MemoryStream RemS = new MemoryStream(result.b);

                AMFDeserializer i = new AMFDeserializer(RemS);
                AMFMessage h2 = i.ReadAMFMessage();

                AMFBody qi = h2.Bodies[0];
                ASObject n2 = (ASObject)qi.Content;
                // ApplyItem sees the reply before the ids are read, so its effect happens even
                // when the extraction below then fails and null is returned.
                ApplyItem(a, n2);
                ArrayList m3 = new ArrayList();
                object[] o2 = (object[])n2[Resources.StringTable.GetString(171514)];
                // Example: a reply array of three objects whose named field holds "4", "9" and
                // "12" yields the list 4, 9, 12 in that order; an empty array yields an empty
                // list, not null.
                for (int n = 0; n < o2.Length; n++)
                {
                    ASObject o3 = (ASObject)o2[n];
                    AddToArrayList(m3, ParseInt(o3[Resources.StringTable.GetString(171538)].ToString()));
                }
                return m3;
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Sends b, passed through ConcatObjects, and o as a two-item argument list, and gives the
        /// reply to ApplyItem without returning it. Any exception is caught and the method simply
        /// returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void PostAmfMessage(object a, int b, int o)
        {
            try
            {
                Hashtable przs = null;
                if (ArrayListContains(Config.ConfigKeys.DefaultCode, a))
                    przs = (Hashtable)GetHashtableValue(Config.ConfigKeys.PrimaryHeaders, a);
                else
                    przs = (Hashtable)GetHashtableValue(Config.ConfigKeys.SecondaryHeaders, a);

                // Same address selection as PostAmfMessageList, but with its own base and
                // replacement strings.
                string GameService = Resources.StringTable.GetString(171554);
                if (ArrayListContains(Config.ConfigKeys.DefaultCode, a))
                    GameService = (string)ReplaceText(GameService, Resources.StringTable.GetString(171644), Resources.StringTable.GetString(171684));
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesA, a))
                    GameService = (string)ReplaceText(GameService, Resources.StringTable.GetString(171736), Resources.StringTable.GetString(171766));
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesB, a))
                    GameService = (string)ReplaceText(GameService, Resources.StringTable.GetString(171802), Resources.StringTable.GetString(171832));
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesC, a))
                    GameService = (string)ReplaceText(GameService, Resources.StringTable.GetString(171868), Resources.StringTable.GetString(171898));

                var g1 = new MemoryStream();
                var g2 = new AMFSerializer(g1);
                var g3 = new AMFMessage(3);
                var g4 = new AMFBody();
                var g5 = new ArrayList();
                int e = 0;

                g4.Target = Resources.StringTable.GetString(171934);
                g4.Response = (string)ConcatPair(Resources.StringTable.GetString(171994), e);
                Core.RequestContext context = (Core.RequestContext)GetStoredContext(a);
                // Only b goes through ConcatObjects, and o is added as it is; the order b then o is
                // the order of the call's arguments.
                AddToArrayList(g5, ConcatObjects(b));
                AddToArrayList(g5, o);
                g4.Content = g5;
                g3.AddBody(g4);
                var g6 = new AMFHeader(Resources.StringTable.GetString(172000), true, GetHashtableValue(Config.ConfigKeys.SessionId, a).ToString());
                g3.AddHeader(g6);
                var g7 = new AMFHeader(Resources.StringTable.GetString(172024), true, context.SessionKey);
                g3.AddHeader(g7);
                g2.WriteMessage(g3);
                FlushWriter(g2);

                HTTPResult result = (HTTPResult)PostAmfRequest(GameService, ToByteArray(g1), false, true, HttpOptions.DefaultTimeout, null, przs);
                CloseWriter(g2);
                CloseStream(g1);
                MemoryStream RemS = new MemoryStream(result.b);

                AMFDeserializer i = new AMFDeserializer(RemS);
                AMFMessage h2 = i.ReadAMFMessage();
                AMFBody qi = h2.Bodies[0];
                ASObject n2 = (ASObject)qi.Content;
                // ApplyItem is the only use of the reply here, so the caller cannot tell a
                // completed call from one that threw.
                ApplyItem(a, n2);
            }
            catch
            {
            }
            return;

        }

        /// <summary>
        /// Builds and sends the same two-argument request as PostAmfMessage, but returns the
        /// decoded reply after ApplyItem has seen it, or null if any step throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ASObject PostAmfMessageResult(object a, int b, int o)
        {
            try
            {
                Hashtable przs = null;
                if (ArrayListContains(Config.ConfigKeys.DefaultCode, a))
                    przs = (Hashtable)GetHashtableValue(Config.ConfigKeys.PrimaryHeaders, a);
                else
                    przs = (Hashtable)GetHashtableValue(Config.ConfigKeys.SecondaryHeaders, a);

                string GameService = Resources.StringTable.GetString(172086);
                if (ArrayListContains(Config.ConfigKeys.DefaultCode, a))
                    GameService = (string)ReplaceText(GameService, Resources.StringTable.GetString(172176), Resources.StringTable.GetString(172216));
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesA, a))
                    GameService = (string)ReplaceText(GameService, Resources.StringTable.GetString(172268), Resources.StringTable.GetString(172298));
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesB, a))
                    GameService = (string)ReplaceText(GameService, Resources.StringTable.GetString(172334), Resources.StringTable.GetString(172364));
                if (ArrayListContains(Config.ConfigKeys.RewriteCodesC, a))
                    GameService = (string)ReplaceText(GameService, Resources.StringTable.GetString(172400), Resources.StringTable.GetString(172430));

                var g1 = new MemoryStream();
                var g2 = new AMFSerializer(g1);
                var g3 = new AMFMessage(3);
                var g4 = new AMFBody();
                var g5 = new ArrayList();
                int e = 0;

                // Target and response prefix come from strings of their own, separate from those
                // used by PostAmfMessage.
                g4.Target = Resources.StringTable.GetString(172466);
                g4.Response = (string)ConcatPair(Resources.StringTable.GetString(172530), e);
                Core.RequestContext context = (Core.RequestContext)GetStoredContext(a);
                AddToArrayList(g5, ConcatObjects(b));
                AddToArrayList(g5, o);
                g4.Content = g5;
                g3.AddBody(g4);
                var g6 = new AMFHeader(Resources.StringTable.GetString(172536), true, GetHashtableValue(Config.ConfigKeys.SessionId, a).ToString());
                g3.AddHeader(g6);
                var g7 = new AMFHeader(Resources.StringTable.GetString(172560), true, context.SessionKey);
                g3.AddHeader(g7);
                g2.WriteMessage(g3);
                FlushWriter(g2);

                HTTPResult result = (HTTPResult)PostAmfRequest(GameService, ToByteArray(g1), false, true, HttpOptions.DefaultTimeout, null, przs);
                CloseWriter(g2);
                CloseStream(g1);
                MemoryStream RemS = new MemoryStream(result.b);

                AMFDeserializer i = new AMFDeserializer(RemS);
                AMFMessage h2 = i.ReadAMFMessage();
                AMFBody qi = h2.Bodies[0];
                ASObject n2 = (ASObject)qi.Content;
                ApplyItem(a, n2);
                // The returned ASObject is the same instance passed to ApplyItem, so any change
                // ApplyItem makes to it is visible to the caller.
                return n2;
            }
            catch
            {
            }
            // Reached only through the catch, so null means that selection, sending, decoding or
            // ApplyItem threw.
            return null;
        }
        #endregion
    }
}
