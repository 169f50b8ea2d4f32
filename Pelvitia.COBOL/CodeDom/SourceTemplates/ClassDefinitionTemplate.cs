/*
 * Records, while binding a parsed COBOL class definition, which headers and end markers it already
 * has and the character offsets where generated text goes, then rewrites that class during a write
 * pass. Binding walks the CodeCell tree from BindSourceUnitChildImpl down through the static and
 * object definitions, their data divisions, working-storage sections and procedure divisions, and
 * stores a start/next offset pair for each insertion point. Writing then alternates between source
 * spans and inserter fragments: span up to a start offset, inserted fragment, resume at the next
 * offset, so any text between start and next is dropped. The Replace flags must be set before
 * binding, because the header handlers read them then to choose the start offsets.
 */
using System;

using Pelvitia.COBOL.CodeDom;
using Pelvitia.COBOL.Parser;

using DefinitionCodeCell = Pelvitia.COBOL.Parser.CodeCell;
using DataDivisionCodeCell = Pelvitia.COBOL.Parser.CodeCell;
using ProcedureDivisionCodeCell = Pelvitia.COBOL.Parser.CodeCell;

namespace Pelvitia.COBOL.CodeDom.SourceTemplates {
	/// <summary>
	/// Template for a COBOL class definition whose output has five insertion points: static data,
	/// static methods, IMPLEMENTS interfaces, instance data and instance methods.
	/// </summary>
	public class ClassDefinitionTemplate : SourceUnitTemplate {
		#region static fields
		/// <summary>
		/// The low 16 bits hold the Replace flags, and each Insert name is zero, meaning only the
		/// absence of its Replace bit. The high bits, from 0x00010000, mark which structural pieces
		/// are present.
		/// </summary>
		[Flags]
		private enum States {
			InsertStaticWorkingStorageSectionBody				= 0,
			ReplaceStaticWorkingStorageSectionBody				= 0x0001,
			InsertStaticProcedureDivisionBody					= 0,
			ReplaceStaticProcedureDivisionBody					= 0x0002,
			InsertInstanceImplementsClauseBody					= 0,
			ReplaceInstanceImplementsClauseBody					= 0x0004,
			InsertInstanceWorkingStorageSectionBody				= 0,
			ReplaceInstanceWorkingStorageSectionBody			= 0x0008,
			InsertInstanceProcedureDivisionBody					= 0,
			ReplaceInstanceProcedureDivisionBody				= 0x0010,
			HasStaticDefinitionHeader							= 0x00010000,
			HasStaticDataDivisionHeader							= 0x00020000,
			HasStaticWorkingStorageSectionHeader				= 0x00040000,
			HasStaticProcedureDivisionHeader					= 0x00080000,
			HasStaticDefinitionEndMarker						= 0x00100000,
			HasInstanceDefinitionHeader							= 0x00200000,
			HasInstanceImplementsClause							= 0x00400000,
			HasInstanceDataDivisionHeader						= 0x00800000,
			HasInstanceWorkingStorageSectionHeader				= 0x01000000,
			HasInstanceProcedureDivisionHeader					= 0x02000000,
			HasInstanceDefinitionEndMarker						= 0x04000000,
			/// <summary>
			/// Evaluates to 0, because every member it combines is 0.
			/// </summary>
			InitState											= InsertStaticWorkingStorageSectionBody |
																  InsertStaticProcedureDivisionBody |
																  InsertInstanceImplementsClauseBody |
																  InsertInstanceWorkingStorageSectionBody |
																  InsertInstanceProcedureDivisionBody,
		}
		#endregion

		#region static properties
		/// <summary>
		/// Read by OnBlockToBeInsertedHeader and by the IMPLEMENTS handling during binding, so it
		/// only has an effect when it is set before Bind runs.
		/// </summary>
		public bool ReplaceStaticWorkingStorageSectionBody {
			get { return ((state & States.ReplaceStaticWorkingStorageSectionBody) != 0); }
			set { SetState(States.ReplaceStaticWorkingStorageSectionBody, value); }
		}

		public bool ReplaceStaticProcedureDivisionBody {
			get { return ((state & States.ReplaceStaticProcedureDivisionBody) != 0); }
			set { SetState(States.ReplaceStaticProcedureDivisionBody, value); }
		}

		public bool ReplaceInstanceImplementsClauseBody {
			get { return ((state & States.ReplaceInstanceImplementsClauseBody) != 0); }
			set { SetState(States.ReplaceInstanceImplementsClauseBody, value); }
		}

		public bool ReplaceInstanceWorkingStorageSectionBody {
			get { return ((state & States.ReplaceInstanceWorkingStorageSectionBody) != 0); }
			set { SetState(States.ReplaceInstanceWorkingStorageSectionBody, value); }
		}

		public bool ReplaceInstanceProcedureDivisionBody {
			get { return ((state & States.ReplaceInstanceProcedureDivisionBody) != 0); }
			set { SetState(States.ReplaceInstanceProcedureDivisionBody, value); }
		}

		/// <summary>
		/// Set during binding when the source already contains the static header; writers can also
		/// set it by hand to suppress generating that header.
		/// </summary>
		public bool HasStaticDefinitionHeader {
			get { return ((state & States.HasStaticDefinitionHeader) != 0); }
			set { SetState(States.HasStaticDefinitionHeader, value); }
		}

		public bool HasStaticDataDivisionHeader {
			get { return ((state & States.HasStaticDataDivisionHeader) != 0); }
			set { SetState(States.HasStaticDataDivisionHeader, value); }
		}

		public bool HasStaticWorkingStorageSectionHeader {
			get { return ((state & States.HasStaticWorkingStorageSectionHeader) != 0); }
			set { SetState(States.HasStaticWorkingStorageSectionHeader, value); }
		}

		public bool HasStaticProcedureDivisionHeader {
			get { return ((state & States.HasStaticProcedureDivisionHeader) != 0); }
			set { SetState(States.HasStaticProcedureDivisionHeader, value); }
		}

		public bool HasStaticDefinitionEndMarker {
			get { return ((state & States.HasStaticDefinitionEndMarker) != 0); }
			set { SetState(States.HasStaticDefinitionEndMarker, value); }
		}

		public bool HasInstanceDefinitionHeader {
			get { return ((state & States.HasInstanceDefinitionHeader) != 0); }
			set { SetState(States.HasInstanceDefinitionHeader, value); }
		}

		public bool HasInstanceImplementsClause {
			get { return ((state & States.HasInstanceImplementsClause) != 0); }
			set { SetState(States.HasInstanceImplementsClause, value); }
		}

		public bool HasInstanceDataDivisionHeader {
			get { return ((state & States.HasInstanceDataDivisionHeader) != 0); }
			set { SetState(States.HasInstanceDataDivisionHeader, value); }
		}

		public bool HasInstanceWorkingStorageSectionHeader {
			get { return ((state & States.HasInstanceWorkingStorageSectionHeader) != 0); }
			set { SetState(States.HasInstanceWorkingStorageSectionHeader, value); }
		}

		public bool HasInstanceProcedureDivisionHeader {
			get { return ((state & States.HasInstanceProcedureDivisionHeader) != 0); }
			set { SetState(States.HasInstanceProcedureDivisionHeader, value); }
		}

		public bool HasInstanceDefinitionEndMarker {
			get { return ((state & States.HasInstanceDefinitionEndMarker) != 0); }
			set { SetState(States.HasInstanceDefinitionEndMarker, value); }
		}
		#endregion

		#region static properties
		/// <summary>
		/// Span start offset of the static procedure division cell, or -1 if none was bound.
		/// </summary>
		public int StaticProcedureDivisionIndex {
			get { return (staticProcedureDivisionIndex); }
		}

		/// <summary>
		/// Offset where inserted static methods begin; it equals the division's end unless the body
		/// is replaced after its header.
		/// </summary>
		public int StaticProcedureDivisionInsertionStartIndex {
			get { return (staticProcedureDivisionInsertionStartIndex); }
		}

		public int InstanceProcedureDivisionIndex {
			get { return (instanceProcedureDivisionIndex); }
		}

		public int InstanceProcedureDivisionInsertionStartIndex {
			get { return (instanceProcedureDivisionInsertionStartIndex); }
		}
		#endregion
		
		#region static variables
		/// <summary>
		/// Backs all the public flag properties and survives across write passes.
		/// </summary>
		private States state;

		/// <summary>
		/// Per-pass copy of state that also records headers generated during the current write, so
		/// each one is emitted at most once.
		/// </summary>
		private States writingState;

		/// <summary>
		/// Each Start/Next pair frames text that is skipped: output copies up to Start, inserts,
		/// then resumes copying at Next. Equal values mean pure insertion.
		/// </summary>
		private int staticWorkingStorageSectionInsertionStartIndex;

		private int staticWorkingStorageSectionInsertionNextIndex;

		private int staticProcedureDivisionIndex;				// 静的クラス手続き部の実ファイルにおけるインデックス

		private int staticProcedureDivisionInsertionStartIndex;

		private int staticProcedureDivisionInsertionNextIndex;

		private int instanceImplementsClauseInsertionStartIndex;

		private int instanceImplementsClauseInsertionNextIndex;

		private int instanceWorkingStorageSectionInsertionStartIndex;

		private int instanceWorkingStorageSectionInsertionNextIndex;

		private int instanceProcedureDivisionIndex;				// インスタンスクラス手続き部の実ファイルにおけるインデックス

		private int instanceProcedureDivisionInsertionStartIndex;

		private int instanceProcedureDivisionInsertionNextIndex;
		#endregion
		
		#region constructors and destructor
		/// <summary>
		/// All offsets start at -1 until the matching cell is bound; state starts with no flags.
		/// </summary>
		public ClassDefinitionTemplate() {
			state = States.InitState;
			// The mask keeps only the Replace bits, which are all clear in InitState, so this is
			// 0.
			writingState = States.InitState & (States) 0x0000ffff;
			staticWorkingStorageSectionInsertionStartIndex = -1;
			staticWorkingStorageSectionInsertionNextIndex = -1;
			staticProcedureDivisionIndex = -1;
			staticProcedureDivisionInsertionStartIndex = -1;
			staticProcedureDivisionInsertionNextIndex = -1;
			instanceImplementsClauseInsertionStartIndex = -1;
			instanceImplementsClauseInsertionNextIndex = -1;
			instanceWorkingStorageSectionInsertionStartIndex = -1;
			instanceWorkingStorageSectionInsertionNextIndex = -1;
			instanceProcedureDivisionIndex = -1;
			instanceProcedureDivisionInsertionStartIndex = -1;
			instanceProcedureDivisionInsertionNextIndex = -1;
		}
		#endregion

		#region other methods
		/// <summary>
		/// Seeds writingState from the bound flags, so headers already in the source count as
		/// written and the Ensure methods do not duplicate them.
		/// </summary>
		protected override void OnBeforeWriteSourceImpl(COBOLSourceWriter writer, ISourceTemplateInserter inserter) {
			base.OnBeforeWriteSourceImpl(writer, inserter);

			writingState = state;
		}

		/// <summary>
		/// Resets to the constructor value so the next pass starts from scratch; the base hook runs
		/// after the reset.
		/// </summary>
		protected override void OnAfterWriteSourceImpl(COBOLSourceWriter writer, ISourceTemplateInserter inserter) {
			writingState = States.InitState & (States) 0x0000ffff;

			base.OnAfterWriteSourceImpl(writer, inserter);
		}

		/// <summary>
		/// Dispatches the top-level children: object and static definitions share one walker, told
		/// apart by the instance flag, and the CLASS-ID paragraph goes to BindIdParagraphImpl.
		/// Everything else is left to the base class.
		/// </summary>
		protected override void BindSourceUnitChildImpl(Pelvitia.COBOL.Parser.CodeCell code) {
			switch (code.Kind) {
			case CodeKind.InstanceDefinition:
				BindMembersDefinitionImpl(code, true);
				break;
			case CodeKind.StaticDefinition:
				BindMembersDefinitionImpl(code, false);
				break;
			case CodeKind.ClassIdParagraph:
				BindIdParagraphImpl(code);
				break;
			default:
				base.BindSourceUnitChildImpl(code);
				break;
			}
		}

		protected override string GetIdParagraphHeaderTextImpl() {
			return ("CLASS-ID");
		}

		/// <summary>
		/// The cast gives null for inserters that do not implement the class interface; every step
		/// then writes only source spans. The step order follows the source order, so each span
		/// resumes at the previous insertion point's Next offset.
		/// </summary>
		protected override void WriteSpecificFragmentImpl(COBOLSourceWriter writer, ISourceUnitTemplateInserter inserter) {
			IClassDefinitionTemplateInserter _inserter2 = inserter as IClassDefinitionTemplateInserter;

			WriteBeforeStaticWorkingStorageSectionInsertionImpl(writer, _inserter2);
			WriteStaticWorkingStorageSectionInsertionImpl(writer, _inserter2);

			WriteBeforeStaticProcedureDivisionInsertionImpl(writer, _inserter2);
			WriteStaticProcedureDivisionInsertionImpl(writer, _inserter2);

			WriteBeforeInstanceImplementsClauseInsertionImpl(writer, _inserter2);
			WriteInstanceImplementsClauseInsertionImpl(writer, _inserter2);

			WriteBeforeInstanceWorkingStorageSectionInsertionImpl(writer, _inserter2);
			WriteInstanceWorkingStorageSectionInsertionImpl(writer, _inserter2);

			WriteBeforeInstanceProcedureDivisionInsertionImpl(writer, _inserter2);
			WriteInstanceProcedureDivisionInsertionImpl(writer, _inserter2);

			WriteBeforeEndMarkerInsertionImpl(writer, _inserter2);
		}

		/// <summary>
		/// Emits OBJECT or STATIC only if neither the source nor an earlier step in this pass has
		/// produced it.
		/// </summary>
		protected void EnsureWritingDefinitionHeader(COBOLSourceWriter writer, bool instance) {
			States _flag;
			string _text;
			if (instance) {
				_flag = States.HasInstanceDefinitionHeader;
				_text = "OBJECT";
			}
			else {
				_flag = States.HasStaticDefinitionHeader;
				_text = "STATIC";
			}
			EnsureWritingHeader(writer, _flag, _text);
		}

		/// <summary>
		/// Ensures the enclosing definition header first, so generating a nested header never
		/// leaves it outside its definition.
		/// </summary>
		protected void EnsureWritingDataDivisionHeader(COBOLSourceWriter writer, bool instance) {
			EnsureWritingDefinitionHeader(writer, instance);

			EnsureWritingHeader(writer, instance ? States.HasInstanceDataDivisionHeader : States.HasStaticDataDivisionHeader, DataDivisionHeaderText);
		}

		/// <summary>
		/// The chain runs definition, then data division, then working-storage; each level is
		/// guarded by its own writingState flag.
		/// </summary>
		protected void EnsureWritingWorkingStorageSectionHeader(COBOLSourceWriter writer, bool instance) {
			EnsureWritingDataDivisionHeader(writer, instance);
			EnsureWritingHeader(writer, instance ? States.HasInstanceWorkingStorageSectionHeader : States.HasStaticWorkingStorageSectionHeader, WorkingStorageSectionHeaderText);
		}

		/// <summary>
		/// Does not require a data division header, since a procedure division can follow the
		/// definition header directly.
		/// </summary>
		protected void EnsureWritingProcedureDivisionHeader(COBOLSourceWriter writer, bool instance) {
			EnsureWritingDefinitionHeader(writer, instance);
			EnsureWritingHeader(writer, instance ? States.HasInstanceProcedureDivisionHeader : States.HasStaticProcedureDivisionHeader, ProcedureDivisionHeaderText);
		}

		/// <summary>
		/// Only writes the end marker if its flag is clear, and always makes sure the definition
		/// header precedes it.
		/// </summary>
		protected void EnsureWritingDefinitionEndMarker(COBOLSourceWriter writer, bool instance) {
			EnsureWritingDefinitionHeader(writer, instance);

			States _flag;
			string _text;
			if (instance) {
				_flag = States.HasInstanceDefinitionEndMarker;
				_text = "END OBJECT.";
			}
			else  {
				_flag = States.HasStaticDefinitionEndMarker;
				_text = "END STATIC.";
			}
			EnsureWritingHeader(writer, _flag, _text);
		}

		protected virtual void BindMembersDefinitionImpl(DefinitionCodeCell code, bool instance) {
			for (CodeCell _child1 = code.ChildrenTop; _child1 != null; _child1 = _child1.Next) {
				BindMembersDefinitionChildImpl(_child1, instance);
			}
		}

		/// <summary>
		/// Children of other kinds are ignored, so their offsets stay -1.
		/// </summary>
		protected virtual void BindMembersDefinitionChildImpl(CodeCell code, bool instance) {
			switch (code.Kind) {
			case CodeKind.DataDivision:
				BindDataDivisionImpl(code, instance);
				break;
			case CodeKind.ObjectParagraph:
				BindObjectParagraphImpl(code);
				break;
			case CodeKind.StaticParagraph:
				BindStaticParagraphImpl(code);
				break;
			// Records an end marker in the source, which stops the write pass from appending END
			// STATIC or END OBJECT.
			case CodeKind.EndMarker:
				if (instance) {
					HasInstanceDefinitionEndMarker = true;
				}
				else  {
					HasStaticDefinitionEndMarker = true;
				}
				break;
			case CodeKind.ProcedureDivision:
				BindProcedureDivisionImpl(code, instance);
				break;
			default:
				break;
			}
		}

		protected virtual void BindStaticParagraphImpl(CodeCell code) {
			for (CodeCell _child1 = code.ChildrenTop; _child1 != null; _child1 = _child1.Next) {
				BindStaticParagraphChildImpl(_child1);
			}
		}

		protected virtual void BindStaticParagraphChildImpl(CodeCell code) {
			switch (code.Kind) {
			case CodeKind.Header:
				HasStaticDefinitionHeader = true;
				break;
			default:
				break;
			}
		}

		/// <summary>
		/// With no IMPLEMENTS clause, both offsets sit at the paragraph's end, so interfaces are
		/// appended there; a clause child below overrides them.
		/// </summary>
		protected virtual void BindObjectParagraphImpl(CodeCell code) {
			instanceImplementsClauseInsertionStartIndex = code.EndIndex;
			instanceImplementsClauseInsertionNextIndex = instanceImplementsClauseInsertionStartIndex;
			for (CodeCell _child1 = code.ChildrenTop; _child1 != null; _child1 = _child1.Next) {
				BindObjectParagraphChildImpl(_child1);
			}
		}

		protected virtual void BindObjectParagraphChildImpl(CodeCell code) {
			switch (code.Kind) {
			case CodeKind.Header:
				HasInstanceDefinitionHeader = true;
				break;
			// Without Replace, start equals next at the clause end, which keeps the clause and
			// appends. With Replace, for a clause at 100–140, start = 100 + 10 = 110 and next =
			// 140, so only the keyword survives and text 110–140 is replaced.
			case CodeKind.ImplementsClause:
				HasInstanceImplementsClause = true;
				instanceImplementsClauseInsertionNextIndex = code.EndIndex;
				instanceImplementsClauseInsertionStartIndex = ReplaceInstanceImplementsClauseBody ?
					code.StartIndex + "IMPLEMENTS".Length : instanceImplementsClauseInsertionNextIndex;
				break;
			default:
				break;
			}
		}

		protected virtual void BindDataDivisionImpl(DataDivisionCodeCell code, bool instance) {
			for (CodeCell _child1 = code.ChildrenTop; _child1 != null; _child1 = _child1.Next) {
				BindDataDivisionChildImpl(_child1, instance);
			}
		}

		protected virtual void BindDataDivisionChildImpl(CodeCell code, bool instance) {
			switch (code.Kind) {
			case CodeKind.WorkingStorageSection:
				BindWorkingStorageSectionImpl(code, instance);
				break;
			case CodeKind.Header:
				if (instance) {
					HasInstanceDataDivisionHeader = true;
				}
				else {
					HasStaticDataDivisionHeader = true;
				}
				break;
			default:
				break;
			}
		}

		/// <summary>
		/// The block's offsets must be set before its children are visited, because the header
		/// child may then move the start offset back to the header's end.
		/// </summary>
		protected virtual void BindWorkingStorageSectionImpl(CodeCell code, bool instance) {
			if (instance) {
				OnBlockToBeInserted(code, States.ReplaceInstanceWorkingStorageSectionBody, ref instanceWorkingStorageSectionInsertionStartIndex, ref instanceWorkingStorageSectionInsertionNextIndex);
			}
			else {
				OnBlockToBeInserted(code, States.ReplaceStaticWorkingStorageSectionBody, ref staticWorkingStorageSectionInsertionStartIndex, ref staticWorkingStorageSectionInsertionNextIndex);
			}

			for (CodeCell _child1 = code.ChildrenTop; _child1 != null; _child1 = _child1.Next) {
				BindWorkingStorageSectionChildImpl(_child1, instance);
			}
		}

		/// <summary>
		/// Only a Header child matters here; data entries inside the section are left in the source
		/// untouched.
		/// </summary>
		protected virtual void BindWorkingStorageSectionChildImpl(CodeCell code, bool instance) {
			switch (code.Kind) {
			case CodeKind.Header:
				if (instance) {
					HasInstanceWorkingStorageSectionHeader = true;
					OnBlockToBeInsertedHeader(code, States.ReplaceInstanceWorkingStorageSectionBody, ref instanceWorkingStorageSectionInsertionStartIndex, ref instanceWorkingStorageSectionInsertionNextIndex);
				}
				else {
					HasStaticWorkingStorageSectionHeader = true;
					OnBlockToBeInsertedHeader(code, States.ReplaceStaticWorkingStorageSectionBody, ref staticWorkingStorageSectionInsertionStartIndex, ref staticWorkingStorageSectionInsertionNextIndex);
				}
				break;
			default:
				break;
			}
		}

		/// <summary>
		/// The span start is recorded separately, because writing pauses there to call the
		/// inserter's OnStaticProcedureDivision or OnInstanceProcedureDivision hook before copying
		/// the division.
		/// </summary>
		protected virtual void BindProcedureDivisionImpl(ProcedureDivisionCodeCell code, bool instance) {
			if (instance) {
				instanceProcedureDivisionIndex = code.SpanStartIndex;
				OnBlockToBeInserted(code, States.ReplaceInstanceProcedureDivisionBody, ref instanceProcedureDivisionInsertionStartIndex, ref instanceProcedureDivisionInsertionNextIndex);
			}
			else {
				staticProcedureDivisionIndex = code.SpanStartIndex;
				OnBlockToBeInserted(code, States.ReplaceStaticProcedureDivisionBody, ref staticProcedureDivisionInsertionStartIndex, ref staticProcedureDivisionInsertionNextIndex);
			}

			for (CodeCell _child1 = code.ChildrenTop; _child1 != null; _child1 = _child1.Next) {
				BindProcedureDivisionChildImpl(_child1, instance);
			}
		}

		/// <summary>
		/// Example: a division spanning 200–260 whose header ends at 225. Normally start = next =
		/// 260 and new methods follow the old ones; with Replace, start = 225, so text 225–260 is
		/// not copied.
		/// </summary>
		protected virtual void BindProcedureDivisionChildImpl(CodeCell code, bool instance) {
			switch (code.Kind) {
			case CodeKind.Header:
				if (instance) {
					HasInstanceProcedureDivisionHeader = true;
					OnBlockToBeInsertedHeader(code, States.ReplaceInstanceProcedureDivisionBody, ref instanceProcedureDivisionInsertionStartIndex, ref instanceProcedureDivisionInsertionNextIndex);
				}
				else {
					HasStaticProcedureDivisionHeader = true;
					OnBlockToBeInsertedHeader(code, States.ReplaceStaticProcedureDivisionBody, ref staticProcedureDivisionInsertionStartIndex, ref staticProcedureDivisionInsertionNextIndex);
				}
				break;
			default:
				break;
			}
		}

		/// <summary>
		/// The first source span resumes where the base class's repository paragraph insertion
		/// ended and runs to the static working-storage insertion point.
		/// </summary>
		protected virtual void WriteBeforeStaticWorkingStorageSectionInsertionImpl(COBOLSourceWriter writer, IClassDefinitionTemplateInserter inserter) {
			if (SourceText != null) {
				WriteFragment(writer, RepositoryParagraphInsertionNextIndex, staticWorkingStorageSectionInsertionStartIndex);
			}
		}

		/// <summary>
		/// Headers are generated only when there is something to insert, so an empty fragment adds
		/// no empty sections.
		/// </summary>
		protected virtual void WriteStaticWorkingStorageSectionInsertionImpl(COBOLSourceWriter writer, IClassDefinitionTemplateInserter inserter) {
			if (inserter != null && inserter.HasStaticDataFragment()) {
				EnsureWritingWorkingStorageSectionHeader(writer, false);

				if (IsInternalDebugMode) {
					// In debug mode the fragment is framed by markers; the finally block writes
					// the closing marker even if the inserter throws.
					bool _isBounded = WriteBeginDebugMarker(writer, null);
					try {
						inserter.InsertStaticDataFragment(writer);
					}
					finally {
						WriteEndDebugMarker(writer, null, _isBounded);
					}
				}
				else  {
					inserter.InsertStaticDataFragment(writer);
				}
			}
		}

		/// <summary>
		/// Splits the copied text at the procedure division's start so the inserter's hook output
		/// lands just before the division, then copies up to the method insertion point.
		/// </summary>
		protected virtual void WriteBeforeStaticProcedureDivisionInsertionImpl(COBOLSourceWriter writer, IClassDefinitionTemplateInserter inserter) {
			if (SourceText != null) {
				WriteFragment(writer, staticWorkingStorageSectionInsertionNextIndex, staticProcedureDivisionIndex);

				if (inserter != null)
					inserter.OnStaticProcedureDivision(writer);

				WriteFragment(writer, staticProcedureDivisionIndex, staticProcedureDivisionInsertionStartIndex);
			}
		}

		protected virtual void WriteStaticProcedureDivisionInsertionImpl(COBOLSourceWriter writer, IClassDefinitionTemplateInserter inserter) {
			if (inserter != null && inserter.HasStaticMethodsFragment()) {
				EnsureWritingProcedureDivisionHeader(writer, false);

				if (IsInternalDebugMode) {
					bool _isBounded = WriteBeginDebugMarker(writer, null);
					try {
						inserter.InsertStaticMethodsFragment(writer);
					}
					finally {
						WriteEndDebugMarker(writer, null, _isBounded);
					}
				}
				else  {
					inserter.InsertStaticMethodsFragment(writer);
				}
			}

			// Appends END STATIC only if the source lacked one and a static header exists, whether
			// it was present in the source or generated this pass; this check uses state, but the
			// header check uses writingState.
			if (!HasStaticDefinitionEndMarker && (writingState & States.HasStaticDefinitionHeader) != 0) {
				WriteHeader(writer, "END STATIC");
				writingState |= States.HasStaticDefinitionEndMarker;
			}
		}

		protected virtual void WriteBeforeInstanceImplementsClauseInsertionImpl(COBOLSourceWriter writer, IClassDefinitionTemplateInserter inserter) {
			if (SourceText != null) {
				WriteFragment(writer, staticProcedureDivisionInsertionNextIndex, instanceImplementsClauseInsertionStartIndex);
			}
		}

		/// <summary>
		/// Ensures the OBJECT header, since IMPLEMENTS belongs in the object paragraph.
		/// </summary>
		protected virtual void WriteInstanceImplementsClauseInsertionImpl(COBOLSourceWriter writer, IClassDefinitionTemplateInserter inserter) {
			if (inserter != null && inserter.HasImplementedInterfacesFragment()) {
				EnsureWritingDefinitionHeader(writer, true);

				// With no clause in the source or written earlier, a whole clause is built in Area
				// B and closed with a period. Otherwise the fragment goes at the bound offset
				// inside the existing clause.
				if ((writingState & States.HasInstanceImplementsClause) == 0) {
					writer.EnsureNewLine();
					writer.MoveToAreaB();
					writer.Write("IMPLEMENTS");
					if (IsInternalDebugMode) {
						bool _isBounded = WriteBeginDebugMarker(writer, null);
						try {
							inserter.InsertImplementedInterfacesFragment(writer);
						}
						finally {
							WriteEndDebugMarker(writer, null, _isBounded);
						}
					}
					else {
						inserter.InsertImplementedInterfacesFragment(writer);
					}
					writer.Write(".");
					writer.WriteNewLine();
					writingState |= States.HasInstanceImplementsClause;
				}
				else if (IsInternalDebugMode) {
					// An existing clause gets only the interface names, still framed by debug
					// markers in debug mode.
					bool _isBounded = WriteBeginDebugMarker(writer, null);
					try {
						inserter.InsertImplementedInterfacesFragment(writer);
					}
					finally {
						WriteEndDebugMarker(writer, null, _isBounded);
					}
				}
				else {
					inserter.InsertImplementedInterfacesFragment(writer);
				}
			}
		}

		/// <summary>
		/// Resumes after the IMPLEMENTS insertion and copies through to the instance
		/// working-storage insertion point.
		/// </summary>
		protected virtual void WriteBeforeInstanceWorkingStorageSectionInsertionImpl(COBOLSourceWriter writer, IClassDefinitionTemplateInserter inserter) {
			if (SourceText != null) {
				WriteFragment(writer, instanceImplementsClauseInsertionNextIndex, instanceWorkingStorageSectionInsertionStartIndex);
			}
		}

		/// <summary>
		/// Mirrors the static data step, but for the object definition, using its own header flags.
		/// </summary>
		protected virtual void WriteInstanceWorkingStorageSectionInsertionImpl(COBOLSourceWriter writer, IClassDefinitionTemplateInserter inserter) {
			if (inserter != null && inserter.HasInstanceDataFragment()) {
				EnsureWritingWorkingStorageSectionHeader(writer, true);

				if (IsInternalDebugMode) {
					bool _isBounded = WriteBeginDebugMarker(writer, null);
					try {
						inserter.InsertInstanceDataFragment(writer);
					}
					finally {
						WriteEndDebugMarker(writer, null, _isBounded);
					}
				}
				else {
					inserter.InsertInstanceDataFragment(writer);
				}
			}
		}

		/// <summary>
		/// Same split around the procedure division's span start as the static version, calling the
		/// instance hook instead.
		/// </summary>
		protected virtual void WriteBeforeInstanceProcedureDivisionInsertionImpl(COBOLSourceWriter writer, IClassDefinitionTemplateInserter inserter) {
			if (SourceText != null) {
				WriteFragment(writer, instanceWorkingStorageSectionInsertionNextIndex, instanceProcedureDivisionIndex);

				if (inserter != null)
					inserter.OnInstanceProcedureDivision(writer);

				WriteFragment(writer, instanceProcedureDivisionIndex, instanceProcedureDivisionInsertionStartIndex);
			}
		}

		protected virtual void WriteInstanceProcedureDivisionInsertionImpl(COBOLSourceWriter writer, IClassDefinitionTemplateInserter inserter) {
			if (inserter != null && inserter.HasInstanceMethodsFragment()) {
				EnsureWritingProcedureDivisionHeader(writer, true);

				if (IsInternalDebugMode) {
					bool _isBounded = WriteBeginDebugMarker(writer, null);
					try {
						inserter.InsertInstanceMethodsFragment(writer);
					}
					finally {
						WriteEndDebugMarker(writer, null, _isBounded);
					}
				}
				else {
					inserter.InsertInstanceMethodsFragment(writer);
				}
			}

			// Same rule as END STATIC: written only if the source had no marker and an object
			// header was present or generated.
			if (!HasInstanceDefinitionEndMarker && (writingState & States.HasInstanceDefinitionHeader) != 0) {
				WriteHeader(writer, "END OBJECT");
				writingState |= States.HasInstanceDefinitionEndMarker;
			}
		}

		/// <summary>
		/// Copies the rest of the class from the last instance insertion up to the base class's
		/// end-marker offset, so the class end marker itself is written elsewhere.
		/// </summary>
		protected virtual void WriteBeforeEndMarkerInsertionImpl(COBOLSourceWriter writer, IClassDefinitionTemplateInserter inserter) {
			if (SourceText != null) {
				WriteFragment(writer, instanceProcedureDivisionInsertionNextIndex, EndMarkerInsertionStartIndex);
			}
		}

		/// <summary>
		/// Changes only state; writingState picks the change up at the next
		/// OnBeforeWriteSourceImpl.
		/// </summary>
		private void SetState(States flag, bool value) {
			if (value) {
				state |= flag;
			}
			else  {
				state &= ~flag;
			}
		}

		/// <summary>
		/// A dummy cell puts both offsets at its span start. A real cell puts them at its end, so
		/// insertion follows the whole existing block.
		/// </summary>
		private void OnBlockToBeInserted(CodeCell code, States replaceFlag, ref int insertionStartIndex, ref int insertionNextIndex) {
			if (code.IsDummy) {
				insertionStartIndex = code.SpanStartIndex;
				insertionNextIndex = insertionStartIndex;
			}
			else {
				insertionStartIndex = code.EndIndex;
				insertionNextIndex = insertionStartIndex;
			}
		}

		/// <summary>
		/// Moves only the start offset to the header's end when replacing, leaving next at the
		/// block end so the old body between them is skipped.
		/// </summary>
		private void OnBlockToBeInsertedHeader(CodeCell code, States replaceFlag, ref int insertionStartIndex, ref int insertionNextIndex) {
			if ((state & replaceFlag) != 0) {
				insertionStartIndex = code.EndIndex;
			}
		}

		/// <summary>
		/// Shared guard for every generated header and marker: write once per pass, then mark it
		/// written.
		/// </summary>
		private void EnsureWritingHeader(COBOLSourceWriter writer, States flag, string text) {
			if ((writingState & flag) == 0) {
				WriteHeader(writer, text);
				writingState |= flag;
			}
		}
		#endregion
	}

}
