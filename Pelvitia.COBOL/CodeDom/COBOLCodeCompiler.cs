using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using System.Security;
using System.Security.Permissions;
using System.CodeDom;
using System.CodeDom.Compiler;

namespace Pelvitia.COBOL.CodeDom
{
	public class COBOLCodeCompiler : ICodeCompiler
	{
		private ICodeGenerator generator;

		protected ICodeGenerator CodeGenerator
		{
			get { return generator; }
			set { generator = value; }
		}

		public COBOLCodeCompiler(ICodeGenerator generator)
			=> this.generator = generator;

	/*** Compile from CodeDom ***/

		public virtual CompilerResults CompileAssemblyFromDom
			(CompilerParameters options, CodeCompileUnit compileUnit)
		{
			if (compileUnit == null)
				throw new ArgumentNullException("compileUnit");
			return CompileAssemblyFromDomBatch(options, 
											   new CodeCompileUnit[] {compileUnit});
		}

		public virtual CompilerResults CompileAssemblyFromDomBatch(CompilerParameters options,
																	CodeCompileUnit[] compileUnits)
		{
			if (options == null)
				throw new ArgumentNullException("options");
			if (compileUnits == null)
				throw new ArgumentNullException("compileUnits");

			CompilerResults result;
			try {
				result = CompileAssemblyFromDomImpl(options, compileUnits);
			} finally {
				// TempFiles is deleted even when compilation throws; any file added without
				// keepFile=true disappears, including the .out capture.
				options.TempFiles.Delete(); // delete temp file
			}
			return result;
		}

	/*** Compile from COBOL source file ***/

		public virtual CompilerResults CompileAssemblyFromFile
			(CompilerParameters options, string fileName)
		{
			if (fileName == null)
				throw new ArgumentNullException("fileName");
			return CompileAssemblyFromFileBatch(options, new string[] {fileName});
		}

		public virtual CompilerResults CompileAssemblyFromFileBatch(CompilerParameters options,
																	string[] fileNames)
		{
			if (options == null)
				throw new ArgumentNullException("options");
			if (fileNames == null)
				throw new ArgumentNullException("fileNames");

			CompilerResults result;
			try {
				result = CompileAssemblyFromFileImpl(options, fileNames);
			} finally {
				options.TempFiles.Delete(); // delete temp file
			}
			return result;
		}
		
	/*** Compile from COBOL source ***/

		public virtual CompilerResults CompileAssemblyFromSource
			(CompilerParameters options, string source)
		{
			if (source == null)
				throw new ArgumentNullException("source");
			return CompileAssemblyFromSourceBatch(options, new string[] {source});
		}

		public virtual CompilerResults CompileAssemblyFromSourceBatch
			(CompilerParameters options, string[] sources)
		{
			if (options == null)
				throw new ArgumentNullException("options");
			if (sources == null)
				throw new ArgumentNullException("sources");
			
			CompilerResults result;
			try {
				result = CompileAssemblyFromSourceImpl(options, sources);
			} finally {
				options.TempFiles.Delete(); // delete temp file
			}
			return result;
		}

		// <summary>
		//  Generated COBOL source file name extension
		// </summary>
		protected virtual string FileExtension 
			=> COBOLCodeUtil.FileExtension;

	/*** Core implementation ***/

		//  <summary>
		//    compile a code named CodeDom to Assembly
		//  </summary>
		//
		//  <param name="options">Parameters of compile</param>
		//  <param name="compileUnits">CodeDom</param>
		//
		//  <returns>Result of the compile</returns>
		protected virtual CompilerResults CompileAssemblyFromDomImpl
			(CompilerParameters options, CodeCompileUnit[] compileUnits)
		{
			if (generator == null)
				throw new InvalidOperationException();

			// generate source from CodeDom to source file
			int fileCount = compileUnits.Length;
			CodeCompileUnit compileUnit;
			string[] fileNames = new string[fileCount];
			// One encoding is chosen for all units, because the response file and output decoding
			// are derived from it.
			Encoding encoding = DetectEncodingFromDomImpl(compileUnits);
			string fileName;
			StreamWriter sw;

			for (int i = 0; i < fileCount; i++) {
				compileUnit = compileUnits[i];
				// References from every unit are merged into the shared options without
				// duplicates, because all files go through one compiler run.
				foreach (string referencedAssemblyName in compileUnit.ReferencedAssemblies) {
					if (! options.ReferencedAssemblies.Contains(referencedAssemblyName)) {
						options.ReferencedAssemblies.Add(referencedAssemblyName);
					}
				}

				// The index keeps the names apart, for example "cob0" and "cob1", since
				// AddExtension would otherwise repeat the same name.
				fileName = options.TempFiles.AddExtension(
														  FileExtension + i);
				
				sw = CreateStreamWriter(fileName,	
						FileMode.Create, FileAccess.Write,
						FileShare.Read,  
						encoding);
				try {
					generator.GenerateCodeFromCompileUnit(compileUnit, sw,
						GetGeneratorOptionsImpl(compileUnit));
				} finally {
					sw.Close();
				}
				fileNames[i] = fileName;
			}
			return CompileImpl(options, fileNames, encoding);
		}

		//  <summary>
		//    compile COBOL source named strings to Assembly
		//  </summary>
		//
		//  <param name="options">Parameters of compile</param>
		//  <param name="sources">Array of COBOL source codes</param>
		//
		//  <returns>Result of the compile</returns>
		protected virtual CompilerResults CompileAssemblyFromSourceImpl(
					CompilerParameters options, string[] sources)
		{
			string source;
			int sourceCount = sources.Length;
			string fileName;
			string[] fileNames = new string[sourceCount];
			Encoding encoding = DetectEncodingFromSourceImpl(sources);
			StreamWriter sw;

			for (int i = 0; i < sourceCount; i++) {
				source = sources[i];
				fileName = options.TempFiles.AddExtension(
														  FileExtension + i);
				sw = CreateStreamWriter(fileName,
										FileMode.Create, 
										FileAccess.Write,
										FileShare.Read,
										encoding);
				try {
					sw.Write(source);
				} finally {
					sw.Close();
				}
				fileNames[i] = fileName;
			}
			return CompileImpl(options, fileNames, encoding);
		}

		//  <summary>
		//    compile COBOL source file to Assembly
		//  </summary>
		//
		//  <param name="options">Parameters of compile</param>
		//  <param name="fileNames">Array of COBOL file names</param>
		//
		//  <returns>Result of the compile</returns>
		protected virtual CompilerResults CompileAssemblyFromFileImpl
				(CompilerParameters options, string[] fileNames)
			=> CompileImpl(options, fileNames, DetectEncodingFromFileImpl(fileNames));

	/*** Compilation ***/

		//  <summary>
		//    execute COBOL compile
		//  </summary>
		//
		//  <param name="options">Parameters of the compile</param>
		//  <param name="sourceFileNames">Array of source file name</param>
		//
		//  <returns>Result of the compile</returns>
		protected virtual CompilerResults CompileImpl(CompilerParameters options, 
				string[] sourceFileNames, Encoding encoding)
		{
			// Running the external process requires unmanaged-code permission; the demand fails
			// before any work is done.
			new SecurityPermission(SecurityPermissionFlag.UnmanagedCode).Demand();

			// create CompilerResults
			CompilerResults compileResult = new CompilerResults(options.TempFiles);

			// set compiler's name to path
			string path = GetCompilerFolderNameImpl() + GetCompilerFileNameImpl();
			if (! File.Exists(path)) {
				throw CodeDomException.CreateWithResourceMessage(
						"COBOLCodeCompiler/CompilerNotFound", path);
			}

			// set output file name to assembly name
			string outputAssemblyName = options.OutputAssembly;
			if (outputAssemblyName == null || outputAssemblyName.Length <= 0) {
				// The keepFile flag is !GenerateInMemory, so an on-disk assembly survives
				// TempFiles.Delete and an in-memory one is deleted after loading.
				outputAssemblyName = compileResult.TempFiles.AddExtension(
										options.GenerateExecutable ? "exe" : "dll", 
										!options.GenerateInMemory);
				options.OutputAssembly = outputAssemblyName;
				// Creates the empty file up front so the path exists before the compiler runs.
				using (Stream s = new FileStream(outputAssemblyName, 
														FileMode.Create, 
														FileAccess.ReadWrite)) {
					// create outputAssemblyName
				}
			}

			// <summary> 
			//  compile StringCollection management to create
			//    a argument
			// </summary>
			string cmd = "\"" + path + "\" " + 
							CreateResponseFileImpl(options, sourceFileNames,
							                   DetectResponseFileEncodingImpl(
							                   encoding));

			// create output file
			string filePath = options.TempFiles.AddExtension(
					"out"); // deleteFile :false
			string outputFileName = null;

			// <summary>
			//   Execute program using args
			//   Write the stard-out of the execution result in specified file
			//   Return the exit code
			// </summary>
			compileResult.NativeCompilerReturnValue = 	Executor.ExecWaitWithCapture(
					options.UserToken, cmd, 
					options.TempFiles , ref filePath,
				 	ref outputFileName);

			ProcessErrorFileImpl(compileResult, filePath, 
					DetectOutputEncodingImpl(encoding));

			compileResult.PathToAssembly = outputAssemblyName;

			// Loads from bytes, so no file lock is held on the output and it can be deleted
			// afterwards.
			if (!compileResult.Errors.HasErrors && options.GenerateInMemory) {
				compileResult.CompiledAssembly = Assembly.Load (
										ReadBytes(outputAssemblyName));
			}

			// return CompilerResults object
			return compileResult;
		}


		//  <summary>
		//    create response file for COBOL compile
		//  </summary>
		//
		//  <param name="options">Parameters of the compile</param>
		//  <param name="sources">Array of source file name</param>
		//
		//  <returns>Response file name</returns>
		protected virtual string CreateResponseFileImpl
			(CompilerParameters options, string[] sources, Encoding encoding)
		{
			string responseFileName = options.TempFiles.AddExtension("rsp");
			StreamWriter sw = CreateStreamWriter(responseFileName,
												 FileMode.Create,
												 FileAccess.Write,
												 FileShare.Read,
												 encoding);
			try {

				string compilerOptions = options.CompilerOptions;
				if (compilerOptions != null && 0 < compilerOptions.Length)
					sw.WriteLine(compilerOptions);

				// Options from CompilerOptions come first, before the generated switches.
				sw.Write("/target:");
				if (options.GenerateExecutable)
					sw.WriteLine("exe");
				else
					sw.WriteLine("library");

				string outputAssembly = options.OutputAssembly;
                if (outputAssembly != null && 0 < outputAssembly.Length) {
                    sw.Write("/out:\"");
                    sw.Write(outputAssembly);
                    sw.WriteLine("\"");
                }

				foreach (string referencedAssemblyPath in
				                                options.ReferencedAssemblies) {
					sw.Write("/reference:\"");
					sw.Write(referencedAssemblyPath);
					sw.WriteLine("\"");
				}

				string win32Resource = options.Win32Resource;
				if (win32Resource != null && 0 < win32Resource.Length) {
					sw.Write("/win32resource:\"");
					sw.Write(win32Resource);
					sw.WriteLine("\"");
				}

				if (options.IncludeDebugInformation)
					sw.WriteLine("/debug");

				// This switch is always written, whatever the caller's options say.
				sw.WriteLine("/wc:NOALPHAL");

				foreach (string source in sources) {
					sw.Write("\"");
					sw.Write(source);
					sw.WriteLine("\"");
				}
			} finally {
				sw.Close();
			}
			// The leading @ makes the compiler read its arguments from this file; quoting allows
			// spaces in the path.
			return "@\"" + responseFileName + "\"";
		}

		//  <summary> 
		//    get name of COBOL compiler
		//  </summary>
		//
		//  <returns>Name of COBOL compiler</returns>
		protected virtual string GetCompilerFileNameImpl()
			=> "cobolc.exe";

		//  <summary>
		//    get installed directory full path name of COBOL compiler
		//  </summary>
		//
		//  <returns>Directory name of COBOL compiler</returns>
		protected virtual string GetCompilerFolderNameImpl()
		{

			// read dir information from registry

			RegistryKey productKey = 
                Registry.LocalMachine.OpenSubKey(@"SOFTWARE\PELVITIA\.NET COBOL");
			// A missing key and a non-string value are both reported as the compiler not being
			// registered.
			object obj = (productKey != null)
				? productKey.GetValue("Product_Directory") : null;
			productKey?.Close();
			
			if (!(obj is string)) {
				throw CodeDomException.CreateWithResourceMessage(
						"COBOLCodeCompiler/CompilerNotRegistered");
			}
			string dir = (string) obj;
			// A trailing separator is needed because the caller concatenates the file name
			// directly.
			if (!dir.EndsWith(Path.DirectorySeparatorChar.ToString()))
                dir += Path.DirectorySeparatorChar;

            return dir;
		}

		//  <summary>
		//    process error information from compiler
		//  </summary>
		//
		//  <param name="result">result of the execution</param>
		//  <param name="errorFileName">
		//      output file name of stdout of the execution</param>
		//  <param name="encoding">encoding of the output file</param>
		protected virtual void ProcessErrorFileImpl(CompilerResults result,
				string errorFileName, Encoding encoding)
		{
			Stream fs = new FileStream(errorFileName, 
									   FileMode.Open,
									   FileAccess.Read);
			try {
				// skip UTF-8 byte order mark
				if (fs.ReadByte() != 0xEF || fs.ReadByte() != 0xBB
						|| fs.ReadByte() != 0xBF) {
					// If there is no full EF BB BF sequence, the stream is rewound so partial
					// reads do not lose bytes.
					fs.Seek(0, SeekOrigin.Begin);
				}
				StreamReader sr = new StreamReader(fs, encoding);
				// The reader now owns the stream, and clearing fs stops it from being closed a
				// second time.
				fs = null;
				try {
					string line;
					while ((line = sr.ReadLine()) != null) {
						// Returning null drops the line from Output.
						line = ProcessErrorLineImpl(result, line, encoding);
						if (line != null) {
							result.Output.Add(line);
						}
					}
				} finally {
					sr.Close();
				}
			} finally {
				if (fs != null) {
					fs.Close();
				}
			}
		}

		//  <summary>
		//    process a line of the compiler's output
		//  </summary>
		//
		//  <returns>Line to be added to the output, or null</returns>
		protected virtual string ProcessErrorLineImpl(CompilerResults result,
				string errorLine, Encoding encoding)
		{
			// An error line reads "file(line) : text".
			Match match = Regex.Match(errorLine, @"^(.*)\((\d+)\) : (.*)$");
			if (match.Success) {
				result.Errors.Add(new CompilerError(match.Groups[1].Value,
						int.Parse(match.Groups[2].Value), 0, string.Empty, match.Groups[3].Value));
			}
			return errorLine;
		}

	/*** Encoding ***/

		protected virtual Encoding DetectEncodingFromDomImpl
				(CodeCompileUnit[] compileUnits)
			=> Encoding.Default;

		protected virtual Encoding DetectEncodingFromSourceImpl(string[] sources)
			=> Encoding.Default;

		protected virtual Encoding DetectEncodingFromFileImpl(string[] fileNames)
			=> Encoding.Default;

		protected virtual Encoding DetectResponseFileEncodingImpl
				(Encoding sourceFileEncoding)
			=> Encoding.Default;

		protected virtual Encoding DetectOutputEncodingImpl
				(Encoding sourceFileEncoding)
			=> Encoding.Default;

		protected virtual CodeGeneratorOptions GetGeneratorOptionsImpl
				(CodeCompileUnit compileUnit)
			=> new CodeGeneratorOptions();

	/*** Helpers ***/

		private StreamWriter CreateStreamWriter(string fileName, FileMode mode,
				FileAccess access, FileShare share, Encoding encoding)
			=> new StreamWriter(new FileStream(fileName, mode, access, share),
								encoding);

		private byte[] ReadBytes(string fileName)
		{
			byte[] bytes;
			FileStream fs = new FileStream(fileName, FileMode.Open,
										   FileAccess.Read, FileShare.Read);
			try {
				int length = (int) fs.Length;
				bytes = new byte[length];
				// A single Read is assumed to fill the buffer, and files over 2 GB are not
				// handled.
				fs.Read(bytes, 0, length);
			} finally {
				fs.Close();
			}
			return bytes;
		}
	}
}
