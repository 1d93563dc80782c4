             
/*
 * Describes one message field by its name, type code, label code and field number, plus a class
 * name. The label and type checks compare the stored codes with the constants.
 */
namespace net.zaltaro.game.logic.msg {
public class Descriptor {
  /// <summary>
  /// Type codes run from 1 to MAX_TYPE, and MAX_TYPE equals SINT64.
  /// </summary>
  public const int DOUBLE         = 1;
  public const int FLOAT          = 2;
  public const int INT64          = 3;
  public const int UINT64         = 4;
  public const int INT32          = 5;
  public const int FIXED64        = 6;
  public const int FIXED32        = 7;
  public const int BOOL           = 8;
  public const int STRING         = 9;
  public const int GROUP          = 10;
  public const int MESSAGE        = 11;
  public const int BYTES          = 12;
  public const int UINT32         = 13;
  public const int ENUM           = 14;
  public const int SFIXED32       = 15;
  public const int SFIXED64       = 16;
  public const int SINT32         = 17;
  public const int SINT64         = 18;
  public const int MAX_TYPE       = 18;

  /// <summary>
  /// If a label is outside 1..MAX_LABEL, all three label checks return false.
  /// </summary>
  public const int LABEL_OPTIONAL = 1;
  public const int LABEL_REQUIRED = 2;
  public const int LABEL_REPEATED = 3;
  public const int MAX_LABEL      = 3;

  public string fieldName;
  public int label;
  public int fieldNumber;
  public int type;
  public string messageClass; 

  /// <summary>
  /// The arguments come in a different order from the field declarations, with messageClass second
  /// and fieldNumber last. Values are stored without range checks.
  /// </summary>
  public Descriptor(
      string fieldName, 
      string messageClass, 
      int type, 
      int label, 
      int fieldNumber) {
    this.fieldName = fieldName;
    this.messageClass = messageClass;
    this.type = type;
    this.label = label;
    this.fieldNumber = fieldNumber;
  }

  public bool isOptional() {
    return label == LABEL_OPTIONAL;
  }
  public bool isRequired() {
    return label == LABEL_REQUIRED;
  }
  public bool isRepeated() {
    return label == LABEL_REPEATED;
  }
  /// <summary>
  /// Only MESSAGE (11) counts, so a GROUP field returns false.
  /// </summary>
  public bool isMessage() {
    return type == MESSAGE;
  }    
}
}
