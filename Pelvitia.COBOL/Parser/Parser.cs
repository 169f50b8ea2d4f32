/*
 * Runs a parse over a tokenizer and returns the root CodeCell built by a ParsingContext. Parse
 * sets a busy flag so a call made while another parse is running on the same instance fails. It
 * then creates a context, passes on the debug and structure options, and clears the flag in a
 * finally block even when parsing throws. Subclasses can swap the context type or its setup
 * through the two virtual hooks.
 */
#pragma warning disable 1591

using System;

namespace Pelvitia.COBOL.Parser
{
	public class Parser : IParser
	{

		
		#region Nested classes


		#region Status
		/// <summary>
		/// Flag values: InitialState is 0, Busy is 1, DebugMode is 16 and StructureMode is 32, so
		/// options can be combined without touching Busy.
		/// </summary>
		[Flags]
		private enum Status 
		{
			InitialState,
			Busy = 1 << 0x00,
			DebugMode = 1 << 0x04,
			StructureMode = 1 << 0x05,
		}
		#endregion


		#endregion


		#region Fields or Members or Attributes
		private Status status;

		#endregion

		#region Properties


		public bool IsBusy {
			get {
				return ((this.status & Status.Busy) != 0);
			}
		}


		public bool IsDebugMode {
			get {
				return ((this.status & Status.DebugMode) != 0);
			}
			set {
				if (value) {
					this.status |= Status.DebugMode;
				} else {
					this.status &= ~Status.DebugMode;
				}
			}
		}


		public bool IsStructureMode {
			get {
				return ((this.status & Status.StructureMode) != 0);
			}
			set {
				if (value) {
					this.status |= Status.StructureMode;
				}else{
					this.status &= ~Status.StructureMode;
				}
			}
		}


		#endregion


		#region Constructors & Destructor
		public Parser()
		{
			this.status = Status.InitialState;
		}

		#endregion


		#region Operations


		public virtual CodeCell Parse(ITokenizer tokenizer, IErrorMonitor errorMonitor)
		{
			if (tokenizer == null) {
				throw new ArgumentNullException("tokenizer");
			}
			// Parse on this instance cannot start again until the running parse returns or throws.
			if ((this.status & Status.Busy) != 0) {
				throw new InvalidOperationException();
			}
			this.status |= Status.Busy;

			CodeCell code;
			try{
				// Creation comes before setup so that an overridden setup can configure whatever
				// context type the create hook returns.
				ParsingContext context = this.CreateParsingContextImpl(tokenizer, errorMonitor);
				this.SetupParsingContextImpl(context);
				code = context.Parse();
			}finally{
				this.status &= ~Status.Busy;
			}

			return code;
		}

		#region virtual methods


		protected virtual ParsingContext CreateParsingContextImpl(ITokenizer tokenizer, IErrorMonitor errorMonitor)
		{
			return new ParsingContext(tokenizer, errorMonitor);
		}

		/// <summary>
		/// Only options that are on are copied to the context; any option that is off leaves the
		/// context's own value as it is.
		/// </summary>
		protected virtual void SetupParsingContextImpl(ParsingContext context)
		{
			if (this.IsDebugMode) {
				context.IsDebugMode = true;
			}
			if (this.IsStructureMode) {
				context.IsStructureMode = true;
			}
		}

		#endregion

		#endregion


	}
}

#pragma warning restore 1591
