using System;
using System.Collections;
using System.Reflection;
using System.IO;
using System.Linq;

namespace net.zaltaro.game.logic.msg
{
	public partial class Message
	{
		public Hashtable fieldDescriptors;

		public Message()
		{
			fieldDescriptors = new Hashtable();
			initMessage();
		}

		// The message classes declare no field numbers: each class's public fields are numbered in declaration
		// order (1, 2, 3...) and registered as optional fields of their declared types (int as INT32,
		// long as INT64). A list's element class is the one its Dummy field names, and the list is
		// created here so that reading can append to it. A list with no Dummy field has no known
		// element class and is left unregistered, though it still takes its number.
		public virtual void initMessage()
		{
			var number = 0;
			foreach (var field in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => f.DeclaringType != typeof(Message)).OrderBy(f => f.MetadataToken))
			{
				if (field.Name.EndsWith("Dummy")) continue;
				number++;
				var type = field.FieldType;
				var label = Descriptor.LABEL_OPTIONAL;
				if (type == typeof(ArrayList))
				{
					var dummy = GetType().GetField(field.Name + "Dummy", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
					if (dummy == null) continue;
					field.SetValue(this, new ArrayList());
					type = dummy.FieldType;
					label = Descriptor.LABEL_REPEATED;
				}
				var code = type == typeof(int) ? Descriptor.INT32 : type == typeof(string) ? Descriptor.STRING
					: type == typeof(bool) ? Descriptor.BOOL : type == typeof(long) ? Descriptor.INT64 : Descriptor.MESSAGE;
				registerField(field.Name, code == Descriptor.MESSAGE ? type.Name : "", code, label, number);
			}
		}

		public void registerField(string fieldName, string messageClass, int type, int label, int fieldNumber)
		{
			if (!fieldDescriptors.Contains(fieldName))
			{
				var descriptor = new Descriptor(fieldName, messageClass, type, label, fieldNumber);
				fieldDescriptors.Add(fieldName, descriptor);
			}
		}

		public void writeToDataOutput(MemoryStream output)
		{
			writeToCodedStream(CodedOutputStream.newInstance(output));
		}

        // Writes every registered field to the coded stream
        public void writeToCodedStream(CodedOutputStream outputStream)
        {
            var enumerator = fieldDescriptors.Keys.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var fieldName = (string)enumerator.Current;
                var descriptor = (Descriptor)fieldDescriptors[fieldName];

                if (descriptor.isRepeated())
                {
                    foreach (Message element in (ArrayList)getObjectByName(descriptor.fieldName))
                        outputStream.writeMessage(descriptor.fieldNumber, element);
                    continue;
                }
                if (descriptor.isMessage())
                {
                    outputStream.writeMessage(descriptor.fieldNumber, (Message)getObjectByName(descriptor.fieldName));
                }
                else
                {
                    outputStream.writeField(descriptor.fieldNumber, getObjectByName(descriptor.fieldName));
                }
            }
        }

        // Gets the value of one field by its name
        public object getObjectByName(string name)
        {
            var type = GetType();
            var fieldInfo = type.GetField(name);
            if (fieldInfo != null)
            {
                return fieldInfo.GetValue(this);
            }
            return null;
        }

        // Sets the value of one field by its name
        public void setObjectByName(string name, object value)
        {
            var type = GetType();
            var fieldInfo = type.GetField(name);
            if (fieldInfo != null)
            {
                fieldInfo.SetValue(this, value);
            }
        }

        // Gets the descriptor registered under a field number
        public Descriptor getDescriptorByFieldNumber(int fieldNumber)
        {
            var enumerator = fieldDescriptors.Keys.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var fieldName = (string)enumerator.Current;
                var descriptor = (Descriptor)fieldDescriptors[fieldName];
                if (descriptor.fieldNumber == fieldNumber)
                {
                    return descriptor;
                }
            }
            return null;
        }

        // Populates the message's fields from the coded stream
        public void readFromCodedStream(CodedInputStream inputStream)
        {
            int fieldNumber = 0;
            Descriptor descriptor = null;
            object value = null;
            byte[] bytes = null;

            int tag = inputStream.readTag();
            while (tag != 0)
            {
                fieldNumber = WireFormat.getTagFieldNumber(tag);
                descriptor = getDescriptorByFieldNumber(fieldNumber);
                if (descriptor == null)
                {
                    inputStream.skipField(tag);
                    tag = inputStream.readTag();
                    continue;
                }

                value = null;
                if (descriptor.isMessage())
                {
                    var prefix = "net.zaltaro.game.logic.msg.";
                    var classType = Type.GetType(prefix + descriptor.messageClass);

                    value = Activator.CreateInstance(classType);
                    
                    var message = (Message)value;
                    
                    int length = inputStream.readRawVarint32();
                    bytes = inputStream.readRawBytes(length);

                    message.readFromDataInput(new MemoryStream(bytes));
                }
                else
                {
                    value = inputStream.readPrimitiveField(descriptor.type);
                }

                var current = getObjectByName(descriptor.fieldName);
                if (descriptor.isRepeated() && current is ArrayList)
                {
                    ((ArrayList)current).Add(value);
                }
                else
                {
                    setObjectByName(descriptor.fieldName, value);
                }
                
                tag = inputStream.readTag();
            }
        }

        // Populates the message's fields from the bytes left in the stream
        public void readFromDataInput(MemoryStream input)
        {
            readFromCodedStream(CodedInputStream.newInstance(input));
        }
	}

	class WorldBattleTroopSimpleInfoProto : Message
	{
		public string evaluate;
		public string name;
		public string troopId;
	}
}
