using System;

namespace Pelvitia.COBOL.Parser
{
  /// <summary>
  /// A token.
  /// </summary>
  public class Token
  {
    #region Properties

    /// <summary>
    /// Token is mutable. The Set overloads let one instance be refilled and reused, so a caller
    /// holding a reference sees it change.
    /// </summary>
    private TokenKind kind;
    /// <summary>
    /// The kind of the tokem.
    /// </summary>
    public TokenKind Kind
    {
      get { return kind; }
      set { kind = value; }
    }

    private string attribute;
    /// <summary>
    /// The attribute of the token.
    /// </summary>
    public string Attribute
    {
      get { return attribute; }
      set { attribute = value; }
    }

    private ISource source;
    /// <summary>
    /// The source of the token.
    /// </summary>
    public ISource Source
    {
      get
      {
        return source;
      }
      set
      {
        source = value;
      }
    }

    private int startIndex;
    /// <summary>
    /// The start index of the token.
    /// </summary>
    public int StartIndex
    {
      get { return startIndex; }
      set { startIndex = value; }
    }

    private int endIndex;
    /// <summary>
    /// The end index of the token.
    /// </summary>
    public int EndIndex
    {
      get { return endIndex; }
      set { endIndex = value; }
    }
    #endregion Properties

    #region constructors and destructor

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="kind">The kind of the tokem.</param>
    /// <param name="attribute">The attribute of the token.</param>
    /// <param name="source">The source of the token.</param>
    /// <param name="startIndex">The start index of the token.</param>
    /// <param name="endIndex">The end index of the token.</param>
    public Token(
      TokenKind kind,
      string attribute,
      ISource source,
      int startIndex,
      int endIndex)
    {
      this.kind       = kind;
      this.attribute  = attribute;
      this.source     = source;
      this.startIndex = startIndex;
      this.endIndex   = endIndex;
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    public Token() : this(TokenKind.Error, null, null, 0, 0)
    {
    }

    #endregion constructors and destructor
    #region Methods
    /// <summary>
    /// Set a token.
    /// </summary>
    /// <param name="kind">The kind of the tokem.</param>
    /// <param name="attribute">The attribute of the token.</param>
    /// <param name="source">The source of the token.</param>
    /// <param name="startIndex">The start index of the token.</param>
    /// <param name="endIndex">The end index of the token.</param>
    public void Set(
      TokenKind kind,
      string attribute,
      ISource source,
      int startIndex,
      int endIndex)
    {
      this.kind       = kind;
      this.attribute  = attribute;
      this.source     = source;
      this.startIndex = startIndex;
      this.endIndex   = endIndex;
    }

    /// <summary>
    /// Set a token.
    /// </summary>
    /// <param name="kind">The kind of the tokem.</param>
    public void Set(TokenKind kind)
    {
      // This clears attribute, source and both indices. A kind-only token such as a reserved word
      // carries no text or position.
      Set(kind, null, null, 0, 0);
    }

    /// <summary>
    /// Set a token.
    /// </summary>
    /// <param name="src">a token.</param>
    public void Set(Token src)
    {
      // A null src throws NullReferenceException. Source is shared by reference, not duplicated,
      // while the attribute string is immutable, so sharing it has no side effects.
      kind       = src.kind;
      attribute  = src.attribute;
      source     = src.source;
      startIndex = src.startIndex;
      endIndex   = src.endIndex;
    }

    #endregion Methods
  }
}
