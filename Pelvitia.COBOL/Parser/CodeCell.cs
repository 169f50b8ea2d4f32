/*
 * Builds the parse tree as linked cells, where each cell holds a kind, a source span and one
 * content value: null or a first child for a list, a string, or a boxed int. Children form a
 * singly linked chain through next, and AddChildImpl pushes each new child onto the front of that
 * chain, so ChildrenTop is the newest child. FindChild and FindDescendant walk that chain from the
 * front. StartPositionInfo and EndPositionInfo carry span data in and out as detached copies.
 */
#pragma warning disable 1591

using System;
using System.IO;      //TextWriter
using System.Xml.Serialization;

namespace Pelvitia.COBOL.Parser
{
	public class CodeCell
	{
		#region Nested classes


		/// <summary>
		/// Holds the four start fields of a cell so they can be read or assigned as one group
		/// through StartPosition.
		/// </summary>
		public class StartPositionInfo
		{
			private CodeCell context;

			private ISource source;

			private int startIndex;

			private int spanStartIndex;



			public CodeCell Context {
				get { return context; }
				set { context = value; }
			}

			public ISource Source {
				get { return source; }
				set { source = value; }
			}

			public int StartIndex {
				get { return startIndex; }
				set { startIndex = value; }
			}

			public int SpanStartIndex {
				get { return spanStartIndex; }
				set { spanStartIndex = value; }
			}

			public StartPositionInfo(CodeCell context, ISource source, int spanStartIndex, int startIndex)
			{
				this.context = context;
				this.source = source;
				this.spanStartIndex = spanStartIndex;
				this.startIndex = startIndex;
			}

			public StartPositionInfo()
			{
				this.context = null;
				this.source = null;
				this.spanStartIndex = 0;
				this.startIndex = 0;
			}

		}


		public class EndPositionInfo
		{
			private int endIndex;


			public int EndIndex {
				get { return endIndex; }
				set { endIndex = value; }
			}

			public EndPositionInfo(int endIndex)
			{
				this.endIndex = endIndex;
			}

			public EndPositionInfo()
			{
				this.endIndex = 0;
			}
		}

		#endregion




		#region Members
		/// <summary>
		/// The content field below decides the cell's shape: null or CodeCell means a list, string
		/// means text, int means a number.
		/// </summary>
		private CodeKind kind;

			private CodeCell parent;

			private CodeCell next;

			private CodeCell context;

			private ISource source;

			private int spanStartIndex;

			private int startIndex;

			private int endIndex;

			private object content;

		#endregion

		#region Properties

		public CodeKind Kind
		{
			get {
				return kind;
			}
			set {
				kind = value;
			}
		}
		/// <summary>
		/// Parent and Next have no setters; only AddChildImpl assigns them.
		/// </summary>
		public CodeCell Parent {
			get {
				return parent;
			}
		}

		public CodeCell Next {
			get {
				return next;
			}
		}

		public CodeCell Context {
			get {
				return context;
			}
			set {
				context = value;
			}
		}

		public ISource Source {
			get {
				return this.source;
			}
			set {
				this.source = value;
			}
		}

		public int SpanStartIndex
		{
			get {
				return spanStartIndex;
			}
			set
			{
				spanStartIndex = value;
			}
		}

		public int StartIndex
		{
			get {
				return startIndex;
			}
			set
			{
				startIndex = value;
			}
		}

		public int EndIndex
		{
			get {
				return endIndex;
			}
			set
			{
				endIndex = value;
			}
		}

		/// <summary>
		/// Null content reports typeof(CodeCell), so an empty list cell has the same content type
		/// as a list that has children.
		/// </summary>
		public System.Type ContentType {
			get {
				if (this.content == null) {
					return typeof(CodeCell);
				}else{
					return this.content.GetType();
				}
			}
		}

		/// <summary>
		/// A cell with no content counts as a list, so every new cell from the constructor accepts
		/// children until string or int content is assigned.
		/// </summary>
		public bool IsList {
			get { return (this.content == null || this.content is CodeCell); }
		}

		public bool IsString {
			get { return (this.content is string); }
		}

		public bool IsInteger {
			get { return (this.content is int); }
		}


		/// <summary>
		/// The getter cast throws InvalidCastException when content is not a string; the setter
		/// stores string.Empty in place of null, so a string cell keeps IsString true.
		/// </summary>
		public string StringValue {
			get { return (string)this.content; }
			set { this.content = (value != null ? value : string.Empty); }
		}


		/// <summary>
		/// Unboxing throws unless content is a boxed int; the setter replaces any existing content,
		/// including a child chain.
		/// </summary>
		public int IntegerValue {
			get { return (int)this.content; }
			set { this.content = value; }
		}


		public CodeCell ChildrenTop {
			get { return (CodeCell)this.content; }
		}


		/// <summary>
		/// A cell whose start equals its end covers no text; for example, a fresh cell with both at
		/// 0 counts as a dummy.
		/// </summary>
		public bool IsDummy {
			get { return (this.startIndex == this.endIndex); }
		}

		/// <summary>
		/// Each get returns a new object, so changing the returned instance does not change this
		/// cell; the setter copies all four fields back.
		/// </summary>
		public StartPositionInfo StartPosition
		{
			get
			{
				return new StartPositionInfo(this.context, this.source, this.spanStartIndex, this.startIndex);
			}
			set
			{
				this.context = value.Context;
				this.source = value.Source;
				this.spanStartIndex = value.SpanStartIndex;
				this.startIndex = value.StartIndex;
			}
		}


		public EndPositionInfo EndPosition
		{
			get
			{
				return new EndPositionInfo(this.endIndex);
			}
			set
			{
				this.endIndex = value.EndIndex;
			}
		}


		#endregion


		#region Constructors & Destructor


		public CodeCell(CodeKind kind)
		{
			this.kind = kind;
			this.parent = null;
			this.next = null;
			this.context = null;
			this.source = null;
			this.spanStartIndex = 0;
			this.startIndex = 0;
			this.endIndex = 0;
			this.content = null;
		}
		#endregion

		public static CodeCell CreateRootCell()
		{
			return new CodeCell(CodeKind.CobolCode);
		}


		public static CodeCell CreateListCell(CodeKind codeKind)
		{
			return new CodeCell(codeKind);
		}


		public static CodeCell CreateStringCell(CodeKind codeKind)
		{
			CodeCell cell = new CodeCell(codeKind);
			// Empty string content makes IsString true and IsList false, so the cell rejects
			// AddChild.
			cell.content = string.Empty;
			return cell;
		}


		/// <summary>
		/// A cell can have only one parent, and only a list cell can hold children; AddChildImpl
		/// then links the child at the front of the chain.
		/// </summary>
		public void AddChild(CodeCell child)
		{
			if (child == null) {
				throw new ArgumentNullException("child");
			}
			if (child.parent != null) {
				throw new InvalidOperationException();
			}
			if (!IsList) {
				throw new InvalidOperationException();
			}
			AddChildImpl(child);
		}

		public CodeCell AddStringChild(CodeKind codeKind)
		{
			CodeCell cell = CodeCell.CreateStringCell(codeKind);
			AddChildImpl(cell);
			return cell;
		}


		public CodeCell AddIntegerChild(CodeKind codeKind)
		{
			CodeCell cell = new CodeCell(codeKind);
			cell.content = 0;
			AddChildImpl(cell);
			return cell;
		}


		public CodeCell AddListChild(CodeKind codeKind)
		{
			CodeCell cell = CreateListCell(codeKind);
			AddChildImpl(cell);
			return cell;
		}


		/// <summary>
		/// The search runs from the newest child, so when several children share a kind, the most
		/// recently added one is returned; the result is null when the cell is not a list or no
		/// child matches.
		/// </summary>
		public CodeCell FindChild(CodeKind codeKind)
		{
			if (!IsList) {
				return null;
			}

			// search the child
			CodeCell child;
			for (child = this.ChildrenTop; child != null; child = child.next) {
				if (child.kind == codeKind) {
					break;
				}
			}
			return child;
		}


		/// <summary>
		/// Each kind in the path selects a child of the previous result, so FindDescendant(A, B)
		/// returns FindChild(A).FindChild(B); an empty path returns this cell, and a missing step
		/// returns null.
		/// </summary>
		public CodeCell FindDescendant(params CodeKind [] path)
		{
			if (path == null) {
				throw new ArgumentNullException("path");
			}

			int pathLength = path.Length;
			CodeCell cell = this;
			for (int i = 0; i < pathLength; i++) {
				cell = cell.FindChild(path[i]);
				if (cell == null) {
					break;
				}
			}

			return cell;
		}


		/// <summary>
		/// The cast needs content to be null or a CodeCell; the old first child becomes the new
		/// child's next, so a cell given A, B and C in that order holds the chain C, B, A.
		/// </summary>
		private void AddChildImpl(CodeCell child)
		{
			child.parent = this;
			child.next = (CodeCell)this.content;
			this.content = child;
		}


	}
}

#pragma warning restore 1591
