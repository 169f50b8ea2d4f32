using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Pelvitia.COBOL.CodeDom.Generator
{
  /// <summary>
  /// Code generation exception in the Pelvitia.COBOL.CodeDom.Generator namespace.
  /// </summary>
  [Serializable]
  public class CodeDomGeneratorException : CodeDomException
  {
    /// <summary>
    /// Creates an empty CodeDomGeneratorException that inherits the standard 
    /// object from Exception.
    /// This constructor represents the default exception object.
    /// </summary>
    public CodeDomGeneratorException()
      : base()
    {
    }

    /// <summary>
    /// Constructor. Creates a CodeDomGeneratorException with a string parameter.
    /// </summary>
    /// <param name="message">Message for the exception</param>
    public CodeDomGeneratorException(string message)
      : base(message)
    {
    }

    /// <summary>
    /// Serialization constructor.
    /// </summary>
    /// <param name="info">The SerializationInfo that contains the information about 
    /// the initialized object.<P>
    /// TThe SerializationInfo class is a data container capable of storing all 
    /// the information required to serialize and deserialize an object.</P></param>
    /// <param name="context">A StreamingContext structure that contains the source
    /// and destination of the serialized stream associated with the object.<P>
    /// The StreamingContext structure is also used by the serialization formatters 
    /// as part of their method call parameters. 
    /// The parameter contains contextual information about the source or destination 
    /// of the exception. An exception object can use this information to retrieve 
    /// objects or context information specific to a stream.</P></param>
    [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
    public CodeDomGeneratorException(SerializationInfo info, StreamingContext context)
      : base(info, context) 
    {
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="message">String passed when the exception occurs</param>
    /// <param name="innerException">Exception information</param>
    public CodeDomGeneratorException(string message, System.Exception innerException)
      : base(message, innerException) 
    { 
    }

    /// <summary>
    /// Create CodeDomGeneratorException instance.
    /// </summary>
    /// <param name="type">TypeGenerator the error is generated</param>
    /// <param name="reason">the reason why the error is occured</param>
    public static CodeDomGeneratorException CreateException(TypeGenerator type, string reason)
    {
      string format;
      string message;

      // A null type falls back to the message without a type name, so callers may pass null.
      if (type == null)
      {
        format = CodeDomResourceDispenser.GetString("CodeDomGeneratorException/BaseMessage", (object[])null);
        // The format comes from resources. The reason fills placeholder {0}, and for a typed
        // message the type's external name fills {0} and the reason fills {1}.
        message = string.Format(format, reason); // attach text
      }
      else
      {
        format = CodeDomResourceDispenser.GetString("CodeDomGeneratorException/BaseMessageWithType", (object[])null);
        message = string.Format(format, type.ExternalName, reason); // attach text
      }
      return new CodeDomGeneratorException(message);
    }

    /// <summary>
    /// Create CodeDomGeneratorException instance.
    /// </summary>
    /// <param name="member">MemberGenerator the error is generated</param>
    /// <param name="reason">the reason why the error is occured</param>
    public static CodeDomGeneratorException CreateException(MemberGenerator member, string reason)
    {
      string format;
      string message;
      
      // The member's name is included only when its parent is a TypeGenerator. A null member or
      // any other parent gets the plain message, which holds only the reason.
      if (member != null && member.Parent is TypeGenerator)
      {
        format = CodeDomResourceDispenser.GetString("CodeDomGeneratorException/BaseMessageWithMember", (object[])null);
        // Placeholders are {0} for the parent type name, {1} for the member name and {2} for the
        // reason.
        message = string.Format(format, member.Parent.ExternalName, member.ExternalName, reason); // attach text
      }
      else
      {
        format = CodeDomResourceDispenser.GetString("CodeDomGeneratorException/BaseMessage", (object[])null);
        message = string.Format(format, reason); // attach text
      }
      return new CodeDomGeneratorException(message);
    }
  }
}
