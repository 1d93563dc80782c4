/*
 * Sends remoting calls to the game server in three forms, each building an AMF message by hand,
 * posting it over HTTP and reading back the first body of the reply. All three follow the same
 * steps: pick an HTTP header table based on whether the account is in the default-code list, then
 * rewrite an endpoint template for each server-variant list that contains the account. Next they
 * attach the session id and session key as AMF headers, and finally pass the decoded reply to
 * ApplyItem before reading any fields. InvokeAmfCall sends four arguments and returns the reply.
 * SendAmfRequest retries up to three times and copies status and progress counters into the
 * account's state. SendAmfPacket dispatches a follow-up action built from a number in the reply.
 */
using System;
using System.Collections;
using System.IO;
using FluorineFx;
using FluorineFx.IO;
using net.zaltaro.common;
using ConfigKeys = Config.ConfigKeys;
using RequestContext = Core.RequestContext;
using ConnectionInfo = Progress.ConnectionInfo;
using ServiceKeys = Core.ServiceKeys;
using StringTable = Resources.StringTable;

namespace App.Remoting
{
  internal partial class AmfRemotingClient
  {
    /// <summary>
    /// Returns the decoded reply object, or null when any step throws, so callers must check for
    /// null. The arguments sent are the command as text, the value, extra (an empty string when
    /// extra is null) and count. A count of 0 is sent as 1, while a count of 5 is sent as 5.
    /// </summary>
    public static ASObject InvokeAmfCall(object account, int command, int value, object extra, int count)
    {
      try
      {
        Hashtable headers = null;
        // Accounts in the default-code list use the main header table. Every other account falls
        // back to the alternate table, including one that is in no list at all.
        if (ArrayListContains(ConfigKeys.DefaultCode, account))
          headers = (Hashtable) GetHashtableValue(ConfigKeys.PrimaryHeaders, account);
        else
          headers = (Hashtable) GetHashtableValue(ConfigKeys.SecondaryHeaders, account);
        // The endpoint starts as a template and is rewritten by independent checks. An account
        // listed in several variants gets every matching replacement, in this order, and an account
        // in none keeps the template unchanged.
        string url = StringTable.GetString(157910);
        if (ArrayListContains(ConfigKeys.DefaultCode, account))
          url = (string) ReplaceText(url, StringTable.GetString(158000), StringTable.GetString(158040));
        if (ArrayListContains(ConfigKeys.RewriteCodesA, account))
          url = (string) ReplaceText(url, StringTable.GetString(158092), StringTable.GetString(158122));
        if (ArrayListContains(ConfigKeys.RewriteCodesB, account))
          url = (string) ReplaceText(url, StringTable.GetString(158158), StringTable.GetString(158188));
        if (ArrayListContains(ConfigKeys.RewriteCodesC, account))
          url = (string) ReplaceText(url, StringTable.GetString(158224), StringTable.GetString(158254));

        MemoryStream stream = new MemoryStream();
        AMFSerializer serializer = new AMFSerializer(stream);
        // A new stream, serializer and version 3 message are created on every call, so no message
        // state carries over between calls.
        AMFMessage message = new AMFMessage(3);
        AMFBody body = new AMFBody();
        ArrayList arguments = new ArrayList();
        body.Content = arguments;
        body.Target = StringTable.GetString(158290);
        // The response id is the fixed prefix joined with 0, because the message carries exactly
        // one body.
        body.Response = (string) ConcatPair(StringTable.GetString(158336), 0);
        // The account's context is decoded here to supply the session key header. If it decodes to
        // the wrong type, the cast throws and control moves to the catch.
        RequestContext requestContext = (RequestContext) GetStoredContext(account);
        AddToArrayList(arguments, ConcatObjects(command));
        AddToArrayList(arguments, value);
        AddToArrayList(arguments, extra ?? "");
        AddToArrayList(arguments, count == 0 ? 1 : count);
        body.Content = arguments;
        message.AddBody(body);
        // Both headers are marked as required. The session id entry is turned into text, so a null
        // entry throws before anything is sent.
        AMFHeader keyHeader = new AMFHeader(StringTable.GetString(158342), true, GetHashtableValue(ConfigKeys.SessionId, account).ToString());
        message.AddHeader(keyHeader);
        AMFHeader contextHeader = new AMFHeader(StringTable.GetString(158366), true, requestContext.SessionKey);
        message.AddHeader(contextHeader);
        serializer.WriteMessage(message);
        // Flushing before ToByteArray ensures every serialized byte is in the stream when the
        // request body is copied out of it.
        FlushWriter(serializer);

        // The post uses the default timeout and the header table chosen above. The writer and
        // stream are closed only after the body bytes have been copied.
        HTTPResult httpResult = (HTTPResult) PostAmfRequest(url, ToByteArray(stream), false, true, HttpOptions.DefaultTimeout, null, headers);
        CloseWriter(serializer);
        CloseStream(stream);

        // The reply bytes are read as one whole message and only the first body is used. An empty
        // body list throws, which leads to the catch and a null return.
        stream = new MemoryStream(httpResult.Body);
        AMFDeserializer deserializer = new AMFDeserializer(stream);
        AMFMessage responseMessage = deserializer.ReadAMFMessage();
        AMFBody responseBody = responseMessage.Bodies[0];
        ASObject response = (ASObject) responseBody.Content;
        // ApplyItem runs before any field is checked, so local state is updated even if the result
        // field is missing or does not match.
        ApplyItem(account, response);
        // A fixed follow-up action is dispatched only when the result field equals the expected
        // text. If the field is missing, ToString throws after state has already been applied.
        if (AreStringsEqual(response[StringTable.GetString(158388)].ToString(), StringTable.GetString(158404)))
          DispatchItem(account, StringTable.GetString(158410));
        return response;
      }
      catch (Exception ex)
      {
        // The exception message and stack trace are combined here, and the method then falls
        // through to return null.
        LogItem(ConcatStrings(GetExceptionMessage(ex), GetExceptionStackTrace(ex)));
      }
      return null;
    }

    /// <summary>
    /// Sends a single command argument and makes up to three attempts. A successful pass returns at
    /// once, while any exception moves on to the next attempt. After three failures the method
    /// returns without signalling the caller.
    /// </summary>
    public static void SendAmfRequest(object account, int command)
    {
      int attempt = 0;
      while (attempt < 3)
      {
        try
        {
          Hashtable headers = null;
          if (ArrayListContains(ConfigKeys.DefaultCode, account))
            headers = (Hashtable) GetHashtableValue(ConfigKeys.PrimaryHeaders, account);
          else
            headers = (Hashtable) GetHashtableValue(ConfigKeys.SecondaryHeaders, account);
          // Uses its own endpoint template, replacement pairs and body target, but applies the
          // same variant rules as InvokeAmfCall.
          string url = StringTable.GetString(158426);
          if (ArrayListContains(ConfigKeys.DefaultCode, account))
            url = (string) ReplaceText(url, StringTable.GetString(158516), StringTable.GetString(158556));
          if (ArrayListContains(ConfigKeys.RewriteCodesA, account))
            url = (string) ReplaceText(url, StringTable.GetString(158608), StringTable.GetString(158638));
          if (ArrayListContains(ConfigKeys.RewriteCodesB, account))
            url = (string) ReplaceText(url, StringTable.GetString(158674), StringTable.GetString(158704));
          if (ArrayListContains(ConfigKeys.RewriteCodesC, account))
            url = (string) ReplaceText(url, StringTable.GetString(158740), StringTable.GetString(158770));

          MemoryStream stream = new MemoryStream();
          AMFSerializer serializer = new AMFSerializer(stream);
          AMFMessage message = new AMFMessage(3);
          AMFBody body = new AMFBody();
          ArrayList arguments = new ArrayList();
          body.Content = arguments;
          body.Target = StringTable.GetString(158806);
          body.Response = (string) ConcatPair(StringTable.GetString(158864), 0);
          RequestContext requestContext = (RequestContext) GetStoredContext(account);
          AddToArrayList(arguments, ConcatObjects(command));
          body.Content = arguments;
          message.AddBody(body);
          AMFHeader keyHeader = new AMFHeader(StringTable.GetString(158870), true, GetHashtableValue(ConfigKeys.SessionId, account).ToString());
          message.AddHeader(keyHeader);
          AMFHeader contextHeader = new AMFHeader(StringTable.GetString(158894), true, requestContext.SessionKey);
          message.AddHeader(contextHeader);
          serializer.WriteMessage(message);
          FlushWriter(serializer);

          HTTPResult httpResult = (HTTPResult) PostAmfRequest(url, ToByteArray(stream), false, true, HttpOptions.DefaultTimeout, null, headers);
          CloseWriter(serializer);
          CloseStream(stream);

          stream = new MemoryStream(httpResult.Body);
          AMFDeserializer deserializer = new AMFDeserializer(stream);
          AMFMessage responseMessage = deserializer.ReadAMFMessage();
          AMFBody responseBody = responseMessage.Bodies[0];
          ASObject response = (ASObject) responseBody.Content;
          ApplyItem(account, response);
          // After ApplyItem, the context is decoded again and the reply's status field is parsed
          // as an integer into it.
          RequestContext storedContext = (RequestContext) GetStoredContext(account);
          storedContext.Status = ParseInt(response[StringTable.GetString(158916)].ToString());
          // The reply variable is replaced here by a nested object, so the two counters below are
          // read from that inner object, not from the top level.
          response = (ASObject) response[StringTable.GetString(158962)];
          ConnectionInfo connection = (ConnectionInfo) GetHashtableValue(ServiceKeys.Connections, account);
          // If either counter fails to parse, Status has already been written while the counters
          // are left as they were, and the loop sends the whole request again.
          connection.Current = ParseInt(response[StringTable.GetString(158984)].ToString());
          connection.Total = ParseInt(response[StringTable.GetString(159004)].ToString());
          return;
        }
        catch (Exception ex)
        {
          LogItem(ConcatStrings(GetExceptionMessage(ex), GetExceptionStackTrace(ex)));
        }
        // The attempt counter only advances after a failure, because a successful pass has already
        // returned.
        ++attempt;
      }
    }

    /// <summary>
    /// Sends a single command argument exactly once, with no retry and no return value. Any
    /// exception ends the call inside the catch.
    /// </summary>
    public static void SendAmfPacket(object account, int command)
    {
      try
      {
        Hashtable headers = null;
        if (ArrayListContains(ConfigKeys.DefaultCode, account))
          headers = (Hashtable) GetHashtableValue(ConfigKeys.PrimaryHeaders, account);
        else
          headers = (Hashtable) GetHashtableValue(ConfigKeys.SecondaryHeaders, account);
        string url = StringTable.GetString(159026);
        if (ArrayListContains(ConfigKeys.DefaultCode, account))
          url = (string) ReplaceText(url, StringTable.GetString(159116), StringTable.GetString(159156));
        if (ArrayListContains(ConfigKeys.RewriteCodesA, account))
          url = (string) ReplaceText(url, StringTable.GetString(159208), StringTable.GetString(159238));
        if (ArrayListContains(ConfigKeys.RewriteCodesB, account))
          url = (string) ReplaceText(url, StringTable.GetString(159274), StringTable.GetString(159304));
        if (ArrayListContains(ConfigKeys.RewriteCodesC, account))
          url = (string) ReplaceText(url, StringTable.GetString(159340), StringTable.GetString(159370));

        MemoryStream stream = new MemoryStream();
        AMFSerializer serializer = new AMFSerializer(stream);
        AMFMessage message = new AMFMessage(3);
        AMFBody body = new AMFBody();
        ArrayList arguments = new ArrayList();
        body.Content = arguments;
        body.Target = StringTable.GetString(159406);
        body.Response = (string) ConcatPair(StringTable.GetString(159480), 0);
        RequestContext requestContext = (RequestContext) GetStoredContext(account);
        AddToArrayList(arguments, ConcatObjects(command));
        body.Content = arguments;
        message.AddBody(body);
        AMFHeader keyHeader = new AMFHeader(StringTable.GetString(159486), true, GetHashtableValue(ConfigKeys.SessionId, account).ToString());
        message.AddHeader(keyHeader);
        AMFHeader contextHeader = new AMFHeader(StringTable.GetString(159510), true, requestContext.SessionKey);
        message.AddHeader(contextHeader);
        serializer.WriteMessage(message);
        FlushWriter(serializer);

        HTTPResult httpResult = (HTTPResult) PostAmfRequest(url, ToByteArray(stream), false, true, HttpOptions.DefaultTimeout, null, headers);
        CloseWriter(serializer);
        CloseStream(stream);

        stream = new MemoryStream(httpResult.Body);
        AMFDeserializer deserializer = new AMFDeserializer(stream);
        AMFMessage responseMessage = deserializer.ReadAMFMessage();
        AMFBody responseBody = responseMessage.Bodies[0];
        ASObject response = (ASObject) responseBody.Content;
        ApplyItem(account, response);
        // When the result matches, a numeric key is parsed from the reply and placed between two
        // fixed texts to name the dispatched action. For example, key 12 yields the prefix, then
        // 12 as FormatSystemValue renders it, then the suffix.
        if (AreStringsEqual(response[StringTable.GetString(159532)].ToString(), StringTable.GetString(159548)))
        {
          int key = ParseInt(response[StringTable.GetString(159554)].ToString());
          DispatchItem(account, ConcatThree(StringTable.GetString(159568), FormatSystemValue(key), StringTable.GetString(159596)));
        }
      }
      catch (Exception ex)
      {
        // Exception text and stack trace are combined here, and the call ends without reporting
        // the failure to its caller.
        LogItem(ConcatStrings(GetExceptionMessage(ex), GetExceptionStackTrace(ex)));
      }
    }
  }
}
