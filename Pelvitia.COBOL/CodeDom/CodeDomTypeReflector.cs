/*
 * Looks up fields, properties, events, methods and indexers on a type given either as a runtime
 * Type or as a CodeDOM CodeTypeDeclaration, and reports the full names of their types. Each public
 * method checks its arguments and hands off to a protected virtual Impl method, which branches on
 * the representation. Runtime types go through reflection. CodeDOM declarations are searched
 * member by member and then up their BaseTypes, each base being turned into a Type or a
 * declaration by the caller's ICodeDomTypeResolver. Methods and indexers are first gathered into
 * candidate lists filtered by parameter count, then narrowed by comparing their result types or by
 * binding against argument types.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.CodeDom;

namespace Pelvitia.COBOL.CodeDom
{
	/// <summary>
	/// Subclasses can change any lookup step by overriding the protected virtual Impl methods. The
	/// static Find...FromDom helpers look at one declaration only and never consult its base types.
	/// </summary>
	public class CodeDomTypeReflector
	{
		/// <summary>
		/// Only Field, Property and Event are accepted by the single-member paths; Method and
		/// Indexer reach their default branches, which throw ArgumentOutOfRangeException.
		/// </summary>
		public enum MemberKind
		{
			Field = 1,
			Method,
			Property,
			Event,
			Indexer,
		}

		/// <summary>
		/// Both public and non-public members are requested, so visibility is filtered afterwards
		/// by the includePrivate checks rather than by these flags.
		/// </summary>
		public const BindingFlags DefaultCommonBindingFlags = BindingFlags.NonPublic | BindingFlags.Public;
		public const BindingFlags DefaultInstanceBindingFlags = DefaultCommonBindingFlags | BindingFlags.Instance;
		/// <summary>
		/// FlattenHierarchy makes reflection also return public and protected static members
		/// declared on base classes; instance lookups get inherited members without it.
		/// </summary>
		public const BindingFlags DefaultStaticBindingFlags = DefaultCommonBindingFlags | BindingFlags.Static | BindingFlags.FlattenHierarchy;

		/// <summary>
		/// Both separator forms are checked, so a name containing either one is treated by
		/// ResolveAssemblyImpl as a path rather than as a bare file name.
		/// </summary>
		protected static readonly char[] PathSeparators = new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };

		/// <summary>
		/// The assembly that defines object, set once by the static constructor. It is the only
		/// assembly FindType(string) searches.
		/// </summary>
		private static readonly Assembly mscorlib;

		public static Assembly MSCorLib
		{
			get { return mscorlib; }
		}
		
		static CodeDomTypeReflector()
		{
			mscorlib = typeof(object).Assembly;
		}

		/// <summary>
		/// Returns the first member declared directly on typeDom that passes every test, or null
		/// when none does. Its CodeDOM class must be memberDomType or derive from it, its name must
		/// match exactly and case-sensitively, its static-ness must equal staticMember, and it must
		/// pass the private filter. A same-named member that fails a test does not end the scan, so
		/// a static member and an instance member with one name are told apart.
		/// </summary>
		public static CodeTypeMember FindDefinedSimpleMemberFromDom( CodeTypeDeclaration typeDom, string memberName,
			bool staticMember, Type memberDomType, bool includePrivate )
		{
			if ( typeDom == null )
				throw new ArgumentNullException("typeDom");
			if ( memberName == null )
				throw new ArgumentNullException("memberName");
			if ( memberDomType == null )
				throw new ArgumentNullException("memberDomType");

			foreach ( CodeTypeMember member in typeDom.Members )
			{
				if ( memberDomType.IsInstanceOfType(member) && member.Name == memberName )
				{
					MemberAttributes attributes = member.Attributes;
					if ( IsStaticMember(attributes) == staticMember )
					{
						if ( includePrivate || !IsPrivateMember(attributes) )
						{
							return member;
						}
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Unlike the simple-member search, every match is appended to collection, so all overloads
		/// sharing a parameter count become candidates. Anything already in collection is kept.
		/// </summary>
		public static void FindDefinedMethodsFromDom( CodeTypeDeclaration typeDom, string methodName,
			bool staticMethod, int paramNum, bool includePrivate, IList collection )
		{
			if ( typeDom == null )
				throw new ArgumentNullException("typeDom");
			if ( methodName == null )
				throw new ArgumentNullException("methodName");
			if ( collection == null )
				throw new ArgumentNullException("collection");

			foreach ( CodeTypeMember member in typeDom.Members )
			{
				// The is test also admits CodeMemberMethod subclasses such as CodeConstructor when
				// their name matches.
				if ( member is CodeMemberMethod && member.Name == methodName )
				{
					MemberAttributes attributes = member.Attributes;
					if ( IsStaticMember(attributes) == staticMethod )
					{
						if ( includePrivate || !IsPrivateMember(attributes) )
						{
							// Parameter count is the only signature test here; parameter types are
							// left to the later selection step.
							if ( ((CodeMemberMethod)member).Parameters.Count == paramNum )
							{
								collection.Add( member );
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Any instance CodeMemberProperty counts, whatever its name, and parameter count is the
		/// only other test. With paramNum 0, ordinary properties without parameters are collected
		/// too. Static properties are never taken.
		/// </summary>
		public static void FindDefinedIndexersFromDom( CodeTypeDeclaration typeDom, int paramNum,
			bool includePrivate, IList collection )
		{
			if ( typeDom == null )
				throw new ArgumentNullException("typeDom");
			if ( collection == null )
				throw new ArgumentNullException("collection");

			foreach ( CodeTypeMember member in typeDom.Members )
			{
				if ( member is CodeMemberProperty )
				{
					MemberAttributes attributes = member.Attributes;
					if ( !IsStaticMember(attributes) )
					{
						if ( includePrivate || !IsPrivateMember(attributes) )
						{
							if ( ((CodeMemberProperty)member).Parameters.Count == paramNum )
							{
								collection.Add( member );
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Null is rejected here; the loading rules live in the overridable ResolveAssemblyImpl.
		/// </summary>
		public Assembly ResolveAssembly( string assemblyPath )
		{
			if ( assemblyPath == null )
				throw new ArgumentNullException("assemblyPath");

			return ResolveAssemblyImpl( assemblyPath );
		}
		
		public Type FindType( Assembly assembly, string typeName )
		{
			if ( assembly == null )
				throw new ArgumentNullException("assembly");
			if ( typeName == null )
				throw new ArgumentNullException("typeName");
			
			return FindTypeImpl( assembly, typeName );
		}
		
		public Type FindType( string typeName )
		{
			return FindTypeImpl( mscorlib, typeName );
		}

		/// <summary>
		/// Returns a FieldInfo for a runtime type, a CodeMemberField for a CodeDOM declaration, or
		/// null when nothing matches. Private fields of the given type itself are included; those
		/// of its bases are not.
		/// </summary>
		public object ResolveField( ICodeDomTypeResolver typeResolver, object type, string fieldName,
			bool staticField )
		{
			if ( typeResolver == null )
				throw new ArgumentNullException("typeResolver");
			if ( type == null )
				throw new ArgumentNullException("type");
			if ( fieldName == null )
				throw new ArgumentNullException("fieldName");

			return ResolveSimpleMemberImpl( typeResolver, type, fieldName, staticField,
							MemberKind.Field, true );
		}

		/// <summary>
		/// Same contract as ResolveField, giving a PropertyInfo or a CodeMemberProperty.
		/// </summary>
		public object ResolveProperty( ICodeDomTypeResolver typeResolver, object type, string propName,
			bool staticProp )
		{
			if ( typeResolver == null )
				throw new ArgumentNullException("typeResolver");
			if ( type == null )
				throw new ArgumentNullException("type");
			if ( propName == null )
				throw new ArgumentNullException("propName");

			return ResolveSimpleMemberImpl( typeResolver, type, propName, staticProp,
							MemberKind.Property, true );
		}

		/// <summary>
		/// Same contract as ResolveField, giving an EventInfo or a CodeMemberEvent.
		/// </summary>
		public object ResolveEvent( ICodeDomTypeResolver typeResolver, object type, string eventName,
			bool staticEvent )
		{
			if ( typeResolver == null )
				throw new ArgumentNullException("typeResolver");
			if ( type == null )
				throw new ArgumentNullException("type");
			if ( eventName == null )
				throw new ArgumentNullException("eventName");

			return ResolveSimpleMemberImpl( typeResolver, type, eventName, staticEvent,
							MemberKind.Event, true );
		}

		/// <summary>
		/// A null paramTypes means a call with no arguments. Candidates with the right parameter
		/// count are gathered from the type and its non-interface bases, and SelectMethodImpl picks
		/// one of them. The result is a MethodBase, or null when there is no candidate or when any
		/// candidate or argument type is a CodeDOM object.
		/// </summary>
		public object ResolveMethod( ICodeDomTypeResolver typeResolver, object type,
			string methodName, bool staticMethod, object[] paramTypes )
		{
			if ( typeResolver == null )
				throw new ArgumentNullException("typeResolver");
			if ( type == null )
				throw new ArgumentNullException("type");
			if ( methodName == null )
				throw new ArgumentNullException("methodName");

			if ( paramTypes == null )
				paramTypes = new object[0];

			ArrayList methods = new ArrayList();
			FindMethodsImpl( typeResolver, type, methodName, staticMethod, paramTypes.Length, true, methods );

			return SelectMethodImpl( typeResolver, methods, paramTypes, staticMethod );
		}

		/// <summary>
		/// Gathers indexer candidates with as many parameters as paramTypes has entries, then
		/// leaves the choice to SelectIndexerImpl and returns its result unchanged.
		/// </summary>
		public object ResolveIndexer( ICodeDomTypeResolver typeResolver, object type, object[] paramTypes )
		{
			if ( typeResolver == null )
				throw new ArgumentNullException("typeResolver");
			if ( type == null )
				throw new ArgumentNullException("type");

			if ( paramTypes == null )
				paramTypes = new object[0];

			ArrayList indexers = new ArrayList();
			FindIndexersImpl( typeResolver, type, paramTypes.Length, true, indexers );

			return SelectIndexerImpl( typeResolver, indexers, paramTypes );
		}

		/// <summary>
		/// Gives the full name of the field's type: FullName for a reflection field, the external
		/// name from COBOLCodeUtil for a CodeDOM field, and null when no field is found.
		/// </summary>
		public string GetFieldTypeName( ICodeDomTypeResolver typeResolver, object type, string fieldName,
			bool staticField )
		{
			if ( typeResolver == null )
				throw new ArgumentNullException("typeResolver");
			if ( type == null )
				throw new ArgumentNullException("type");
			if ( fieldName == null )
				throw new ArgumentNullException("fieldName");

			object member = ResolveSimpleMemberImpl( typeResolver, type, fieldName, staticField, MemberKind.Field, true );
			if ( member is FieldInfo )
			{
				return ((FieldInfo)member).FieldType.FullName;
			}
			else if ( member is CodeMemberField )
			{
				return GetTypeFullName( ((CodeMemberField)member).Type );
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Same pattern as GetFieldTypeName, applied to the property's type.
		/// </summary>
		public string GetPropertyTypeName( ICodeDomTypeResolver typeResolver, object type, string propName,
			bool staticProp )
		{
			if ( typeResolver == null )
				throw new ArgumentNullException("typeResolver");
			if ( type == null )
				throw new ArgumentNullException("type");
			if ( propName == null )
				throw new ArgumentNullException("propName");

			object member = ResolveSimpleMemberImpl( typeResolver, type, propName, staticProp, MemberKind.Property, true );
			if ( member is PropertyInfo )
			{
				return ((PropertyInfo)member).PropertyType.FullName;
			}
			else if ( member is CodeMemberProperty )
			{
				return GetTypeFullName( ((CodeMemberProperty)member).Type );
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Both out names are assigned on every path. For a reflection event they are the real
		/// accessor names, fetched including non-public ones. For a CodeDOM event they are built
		/// from fixed prefixes, so an event named Click gives add_Click and remove_Click. When no
		/// event is found, all three results are null.
		/// </summary>
		public string GetEventTypeName( ICodeDomTypeResolver typeResolver, object type, string eventName,
			bool staticEvent, out string addMethodName, out string removeMethodName )
		{
			if ( typeResolver == null )
				throw new ArgumentNullException("typeResolver");
			if ( type == null )
				throw new ArgumentNullException("type");
			if ( eventName == null )
				throw new ArgumentNullException("eventName");

			object member = ResolveSimpleMemberImpl( typeResolver, type, eventName, staticEvent, MemberKind.Event, true );
			if ( member is EventInfo )
			{
				EventInfo eventInfo = (EventInfo)member;
				addMethodName = eventInfo.GetAddMethod(true).Name;
				removeMethodName = eventInfo.GetRemoveMethod(true).Name;
				return eventInfo.EventHandlerType.FullName;
			}
			else if ( member is CodeMemberEvent )
			{
				CodeMemberEvent eventDom = (CodeMemberEvent)member;
				string eventName2 = eventDom.Name;
				addMethodName = "add_" + eventName2;
				removeMethodName = "remove_" + eventName2;
				return GetTypeFullName( eventDom.Type );
			}
			else
			{
				addMethodName = null;
				removeMethodName = null;
				return null;
			}
		}

		/// <summary>
		/// Unlike ResolveMethod, this can answer for CodeDOM candidates. When all overloads with
		/// the right parameter count share a return type, that name is returned without looking at
		/// paramTypes; binding happens only when they disagree.
		/// </summary>
		public string GetMethodTypeName( ICodeDomTypeResolver typeResolver, object type, string methodName,
			bool staticMethod, object[] paramTypes )
		{
			if ( typeResolver == null )
				throw new ArgumentNullException("typeResolver");
			if ( type == null )
				throw new ArgumentNullException("type");
			if ( methodName == null )
				throw new ArgumentNullException("methodName");

			if ( paramTypes == null )
				paramTypes = new object[0];

			string retType;
			ArrayList methods = new ArrayList();
			FindMethodsImpl( typeResolver, type, methodName, staticMethod, paramTypes.Length,
				true, methods );

			retType = DetectMethodTypeImpl( typeResolver, methods, paramTypes, staticMethod );
			return retType;
		}

		/// <summary>
		/// Returns the element type name of the matching indexer and, through the out parameters,
		/// its get and set accessor names. Each name is null when that accessor is absent or when
		/// no single answer is found.
		/// </summary>
		public string GetIndexerTypeName( ICodeDomTypeResolver typeResolver, object type,
			object[] paramTypes, out string getAccessorName, out string setAccessorName )
		{
			if ( typeResolver == null )
				throw new ArgumentNullException("typeResolver");
			if ( type == null )
				throw new ArgumentNullException("type");

			if ( paramTypes == null )
				paramTypes = new object[0];

			string retType;
			ArrayList indexers = new ArrayList();
			FindIndexersImpl( typeResolver, type, paramTypes.Length, true, indexers );

			retType = DetectIndexerTypeImpl( typeResolver, indexers, paramTypes, out getAccessorName, out setAccessorName );
			return retType;
		}

		/// <summary>
		/// Handles three cases. A path to an existing file, with a relative path resolved against
		/// the current directory by GetFullPath, is loaded as given. A bare file name with no
		/// separator that is not found in the current directory is loaded from the runtime
		/// directory. Anything else throws FileNotFoundException carrying the path.
		/// </summary>
		protected virtual Assembly ResolveAssemblyImpl( string assemblyPath )
		{
			if ( System.IO.File.Exists( Path.GetFullPath(assemblyPath) ) )
			{
				return Assembly.LoadFrom(assemblyPath);
			}
			else if ( assemblyPath.IndexOfAny(PathSeparators) == -1 )
			{
				return Assembly.LoadFrom(
						Path.Combine( RuntimeEnvironment.GetRuntimeDirectory(), assemblyPath ) );
			}
			else
			{
				throw new FileNotFoundException( null, assemblyPath );
			}
		}

		/// <summary>
		/// Returns null instead of throwing when the name isn't found, because throwOnError is
		/// false.
		/// </summary>
		protected virtual Type FindTypeImpl( Assembly assembly, string typeName )
		{
			return assembly.GetType( typeName, false );
		}

		/// <summary>
		/// Dispatches on how the type is represented. Any object that is neither a Type nor a
		/// CodeTypeDeclaration raises CodeDomInternalException.
		/// </summary>
		protected virtual object ResolveSimpleMemberImpl( ICodeDomTypeResolver typeResolver,
			object type, string memberName, bool staticMember,
			MemberKind memberKind, bool includePrivate )
		{
			if ( type is Type )
			{
				return ResolveSimpleMemberFromTypeInfoImpl( (Type)type, memberName,
					staticMember, memberKind, includePrivate );
			}
			else if ( type is CodeTypeDeclaration )
			{
				return ResolveSimpleMemberFromDomImpl( typeResolver, (CodeTypeDeclaration)type, memberName,
					staticMember, memberKind, includePrivate );
			}
			else
			{
				throw CreateUnknownTypeRepresentationException( "type", type );
			}
		}

		/// <summary>
		/// Asks reflection for the member by name with instance or static flags. When private
		/// members are excluded and the match is private, the search climbs one base type at a time
		/// and asks again. It stops at the first non-private match, or gives null once it passes
		/// the root. For example, a private field x on D above a protected x on B yields B's x.
		/// </summary>
		protected virtual MemberInfo ResolveSimpleMemberFromTypeInfoImpl(
			Type typeInfo, string memberName, bool staticMember,
			MemberKind memberKind, bool includePrivate )
		{
			MemberInfo member;
			BindingFlags flags =
				staticMember ? DefaultStaticBindingFlags : DefaultInstanceBindingFlags;

			switch ( memberKind )
			{
				case MemberKind.Field:
					member = typeInfo.GetField( memberName, flags );
					if ( !includePrivate )
					{
						Type t = typeInfo;
						while ( member != null && ((FieldInfo)member).IsPrivate )
						{
							t = t.BaseType;
							member = (t == null) ? null : t.GetField(memberName, flags);
						}
					}
					break;

				case MemberKind.Property:
					// GetProperty is used instead of Type.GetProperty so that a name that is
					// ambiguous across the hierarchy still resolves.
					member = GetProperty( typeInfo, memberName, flags );
					if ( !includePrivate )
					{
						Type t = typeInfo;
						// Same walk as for fields. A property counts as private here if all of
						// its accessors are private.
						while ( member != null && IsPrivateProperty((PropertyInfo)member) )
						{
							t = t.BaseType;
							member = (t == null) ? null : GetProperty(t, memberName, flags);
						}
					}
					break;

				case MemberKind.Event:
					member = typeInfo.GetEvent( memberName, flags );
					if ( !includePrivate )
					{
						Type t = typeInfo;
						while ( member != null && IsPrivateEvent((EventInfo)member) )
						{
							t = t.BaseType;
							member = (t == null) ? null : t.GetEvent(memberName, flags);
						}
					}
					break;

				default:
					throw new ArgumentOutOfRangeException("memberKind");
			}

			return member;
		}

		/// <summary>
		/// Searches the declaration's own members first and returns a hit at once, so a derived
		/// member hides a base member of the same name. Otherwise each BaseTypes entry is resolved
		/// by name through typeResolver, interfaces are skipped, and the first non-interface base
		/// that yields the member wins. Bases are searched with includePrivate false, because their
		/// private members are not reachable from the derived type.
		/// </summary>
		protected virtual object ResolveSimpleMemberFromDomImpl( ICodeDomTypeResolver typeResolver,
			CodeTypeDeclaration typeDom, string memberName, bool staticMember,
			MemberKind memberKind, bool includePrivate )
		{
			Type memberDomType;
			CodeTypeMember memberDom;
			switch ( memberKind )
			{
				case MemberKind.Field:
					memberDomType = typeof(CodeMemberField);
					break;

				case MemberKind.Property:
					memberDomType = typeof(CodeMemberProperty);
					break;

				case MemberKind.Event:
					memberDomType = typeof(CodeMemberEvent);
					break;

				default:
					throw new ArgumentOutOfRangeException("memberKind");
			}

			memberDom = FindDefinedSimpleMemberFromDom( typeDom, memberName, staticMember,
				memberDomType, includePrivate );
			if ( memberDom != null )
			{
				return memberDom;
			}
			else
			{
				foreach ( CodeTypeReference baseTypeRef in typeDom.BaseTypes )
				{
					// The resolver may return either representation, so the walk can pass from
					// CodeDOM declarations into reflection types and continue there. An answer of
					// any other kind throws.
					object baseType = typeResolver.ResolveType( GetTypeFullName( baseTypeRef ) );
					if ( baseType is Type )
					{
						Type baseTypeInfo = (Type)baseType;

						if ( !baseTypeInfo.IsInterface )
						{
							object member =
								ResolveSimpleMemberFromTypeInfoImpl( baseTypeInfo, memberName, staticMember,
								memberKind, false );

							if ( member != null )
							{
								return member;
							}
						}
					}
					else if ( baseType is CodeTypeDeclaration )
					{
						CodeTypeDeclaration baseTypeDom = (CodeTypeDeclaration)baseType;

						if ( !baseTypeDom.IsInterface )
						{
							object member =
								ResolveSimpleMemberFromDomImpl( typeResolver, baseTypeDom, memberName, staticMember,
								memberKind, false );

							if ( member != null )
							{
								return member;
							}
						}
					}
					else
					{
						throw CreateUnknownTypeRepresentationException( "baseType", baseType );
					}
				}

				return null;
			}
		}

		/// <summary>
		/// Appends to collection rather than returning a value, so callers pass a list and read all
		/// candidates from it.
		/// </summary>
		protected virtual void FindMethodsImpl( ICodeDomTypeResolver typeResolver,
			object type, string methodName, bool staticMethod, int paramNum,
			bool includePrivate, IList collection )
		{
			if ( type is Type )
			{
				FindMethodsFromTypeInfoImpl( (Type)type, methodName, staticMethod, paramNum,
					includePrivate, collection );
			}
			else if ( type is CodeTypeDeclaration )
			{
				FindMethodsFromDomImpl( typeResolver, (CodeTypeDeclaration)type, methodName, staticMethod,
					paramNum, includePrivate, collection );
			}
			else
			{
				throw CreateUnknownTypeRepresentationException( "type", type );
			}
		}

		/// <summary>
		/// GetMethods already includes inherited methods, so no explicit base walk is needed. A
		/// method qualifies when its name matches exactly and its parameter count equals paramNum.
		/// </summary>
		protected virtual void FindMethodsFromTypeInfoImpl( Type typeInfo,
			string methodName, bool staticMethod, int paramNum,
			bool includePrivate, IList collection )
		{
			MethodInfo[] methods;
			BindingFlags flags =
				staticMethod ? DefaultStaticBindingFlags : DefaultInstanceBindingFlags;

			methods = typeInfo.GetMethods( flags );
			
			foreach ( MethodInfo method in methods )
			{
				if ( method.Name == methodName )
				{
					if ( includePrivate || !method.IsPrivate )
					{
						if ( method.GetParameters().Length == paramNum )
						{
							collection.Add( method );
						}
					}
				}
			}
		}

		/// <summary>
		/// Own methods are added first, then those of each non-interface base in BaseTypes order,
		/// recursively, with private ones excluded. Overrides are not removed, so a method declared
		/// here and a same-signature method on a base can both appear in the list.
		/// </summary>
		protected virtual void FindMethodsFromDomImpl( ICodeDomTypeResolver typeResolver,
			CodeTypeDeclaration typeDom, string methodName,
			bool staticMethod, int paramNum, bool includePrivate, IList collection )
		{
			FindDefinedMethodsFromDom( typeDom, methodName, staticMethod, paramNum, includePrivate,
				collection );

			foreach ( CodeTypeReference baseTypeRef in typeDom.BaseTypes )
			{
				object baseType = typeResolver.ResolveType( GetTypeFullName( baseTypeRef ) );
				if ( baseType is Type )
				{
					Type baseTypeInfo = (Type)baseType;

					if ( !baseTypeInfo.IsInterface )
					{
						FindMethodsFromTypeInfoImpl( baseTypeInfo, methodName, staticMethod, paramNum, false,
							collection );
					}
				}
				else if ( baseType is CodeTypeDeclaration )
				{
					CodeTypeDeclaration baseTypeDom = (CodeTypeDeclaration)baseType;

					if ( !baseTypeDom.IsInterface )
					{
						FindMethodsFromDomImpl( typeResolver, baseTypeDom, methodName, staticMethod,
							paramNum, false, collection );
					}
				}
				else
				{
					throw CreateUnknownTypeRepresentationException( "baseType", baseType );
				}
			}
		}

		protected virtual void FindIndexersImpl( ICodeDomTypeResolver typeResolver, object type,
			int paramNum, bool includePrivate, IList collection )
		{
			if ( type is Type )
			{
				FindIndexersFromTypeInfoImpl( (Type)type, paramNum, includePrivate, collection );
			}
			else if ( type is CodeTypeDeclaration )
			{
				FindIndexersFromDomImpl( typeResolver, (CodeTypeDeclaration)type, paramNum, includePrivate, collection );
			}
			else
			{
				throw CreateUnknownTypeRepresentationException( "type", type );
			}
		}
		
		/// <summary>
		/// Indexers are found through the type's default members, the ones named by its
		/// DefaultMemberAttribute (Item for a C# indexer). Default members that are not properties
		/// are ignored, and matching is on index parameter count.
		/// </summary>
		protected virtual void FindIndexersFromTypeInfoImpl( Type typeInfo, int paramNum, bool includePrivate,
			IList collection )
		{
			MemberInfo[] defMembers = typeInfo.GetDefaultMembers();
			
			foreach ( MemberInfo member in defMembers )
			{
				if ( member.MemberType == MemberTypes.Property )
				{
					PropertyInfo prop = (PropertyInfo)member;
					if ( includePrivate || !IsPrivateProperty( prop ) )
					{
						if ( prop.GetIndexParameters().Length == paramNum )
						{
							collection.Add( member );
						}
					}
				}
			}
		}

		/// <summary>
		/// Mirrors FindMethodsFromDomImpl: own indexers first, then those of non-interface bases
		/// with private ones excluded.
		/// </summary>
		protected virtual void FindIndexersFromDomImpl( ICodeDomTypeResolver typeResolver, CodeTypeDeclaration typeDom,
			int paramNum, bool includePrivate, IList collection )
		{
			FindDefinedIndexersFromDom( typeDom, paramNum, includePrivate, collection );

			foreach ( CodeTypeReference baseTypeRef in typeDom.BaseTypes )
			{
				object baseType = typeResolver.ResolveType( GetTypeFullName( baseTypeRef ) );
				if ( baseType is Type )
				{
					Type baseTypeInfo = (Type)baseType;

					if ( !baseTypeInfo.IsInterface )
					{
						FindIndexersFromTypeInfoImpl( baseTypeInfo, paramNum, false, collection );
					}
				}
				else if ( baseType is CodeTypeDeclaration )
				{
					CodeTypeDeclaration baseTypeDom = (CodeTypeDeclaration)baseType;

					if ( !baseTypeDom.IsInterface )
					{
						FindIndexersFromDomImpl( typeResolver, baseTypeDom, paramNum, false,
							collection );
					}
				}
				else
				{
					throw CreateUnknownTypeRepresentationException( "baseType", baseType );
				}
			}
		}

		/// <summary>
		/// Selection is handed to the reflection default binder, so it only runs when every
		/// candidate is a MethodBase and every argument type is a runtime Type. An empty list, a
		/// CodeDOM candidate, or an argument type that is a declaration or null gives null without
		/// binding. For candidates Foo(int) and Foo(string) with argument types [Int32], the binder
		/// returns Foo(int).
		/// </summary>
		protected virtual object SelectMethodImpl( ICodeDomTypeResolver typeResolver,
			ArrayList methods, object[] paramTypes, bool staticMethod )
		{
			int cntMethod = methods.Count;
			if ( cntMethod == 0 )
				return null;
			MethodBase[] transMethods = new MethodBase[cntMethod];
			for ( int i = 0; i < cntMethod; i++ )
			{
				MethodBase transMethod = methods[i] as MethodBase;
				if ( transMethod == null )
					return null;
				transMethods[i] = transMethod;
			}
			
			int cntParam = paramTypes.Length;
			Type[] transParamTypes = new Type[cntParam];
			for ( int i = 0; i < cntParam; i++ )
			{
				Type transParamType = paramTypes[i] as Type;
				if ( transParamType == null )
					return null;
				transParamTypes[i] = transParamType;
			}

			BindingFlags flags =
				staticMethod ? DefaultStaticBindingFlags : DefaultInstanceBindingFlags;

			// The binder returns null when no candidate accepts the argument types, and throws
			// AmbiguousMatchException when several fit equally well.
			return Type.DefaultBinder.SelectMethod( flags, transMethods, transParamTypes, null );
		}

		protected virtual object SelectIndexerImpl( ICodeDomTypeResolver typeResolver,
			ArrayList indexers, object[] paramTypes )
		{
			return null;
		}

		/// <summary>
		/// A single candidate answers directly, even if its parameter types would not accept
		/// paramTypes. With several candidates, the loop compares each return type name with the
		/// first one. If the loop runs to the end (i == cnt), they all agree and that name is
		/// returned; three overloads all returning System.Int32 give System.Int32. Only a
		/// disagreement falls back to SelectMethodImpl.
		/// </summary>
		protected virtual string DetectMethodTypeImpl( ICodeDomTypeResolver typeResolver,
			ArrayList methods, object[] paramTypes, bool staticMethod )
		{
			int cnt = methods.Count;
			if ( cnt == 0 )
			{
				return null;
			}
			else if ( cnt == 1 )
			{
				return GetMethodType( methods[0] );
			}

			string firstMethodRet = null;
			int i;
			for ( i = 0; i < cnt; i++ )
			{
				object method = methods[i];
				string methodRet = GetMethodType(method);
				// A null name is never kept as the reference, so the next candidate's name takes
				// its place.
				if ( firstMethodRet == null )
				{
					firstMethodRet = methodRet;
				}
				else
				{
					if ( firstMethodRet != methodRet )
					{
						break;
					}
				}
			}

			if ( i == cnt )
			{
				return firstMethodRet;
			}
			
			object selMethod = SelectMethodImpl( typeResolver, methods, paramTypes, staticMethod );
			if ( selMethod != null )
			{
				return GetMethodType( selMethod );
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Works like DetectMethodTypeImpl, but candidates must also agree on accessor names. A
		/// candidate lacking a get or set accessor (a null name) does not count as disagreeing on
		/// that accessor, and the names reported come from the first candidate. On disagreement the
		/// choice goes to SelectIndexerImpl, and a null answer leaves both out names null.
		/// </summary>
		protected virtual string DetectIndexerTypeImpl( ICodeDomTypeResolver typeResolver,
			ArrayList indexers, object[] paramTypes,
			out string getAccessorName, out string setAccessorName )
		{
			// Assigned up front because several paths return without setting them again.
			getAccessorName = null;
			setAccessorName = null;

			int cnt = indexers.Count;
			if ( cnt == 0 )
			{
				return null;
			}
			else if ( cnt == 1 )
			{
				return GetIndexerType( indexers[0], out getAccessorName, out setAccessorName );
			}

			string firstIndexerRet = null;
			string firstIndexerGetAccessorName = null;
			string firstIndexerSetAccessorName = null;
			string getAccessorName2, setAccessorName2;
			int i;
			for ( i = 0; i < cnt; i++ )
			{
				object indexer = indexers[i];
				string indexerRet = GetIndexerType(indexer, out getAccessorName2, out setAccessorName2);
				if ( firstIndexerRet == null )
				{
					firstIndexerRet = indexerRet;
					firstIndexerGetAccessorName = getAccessorName2;
					firstIndexerSetAccessorName = setAccessorName2;
				}
				else
				{
					if ( ( firstIndexerRet != indexerRet )
						|| ( ( getAccessorName2 != null ) && ( firstIndexerGetAccessorName != getAccessorName2 ) )
						|| ( ( setAccessorName2 != null ) && ( firstIndexerSetAccessorName != setAccessorName2 ) ) )
					{
						break;
					}
				}
			}

			if ( i == cnt )
			{
				getAccessorName = firstIndexerGetAccessorName;
				setAccessorName = firstIndexerSetAccessorName;
				return firstIndexerRet;
			}

			object selIndexer = SelectIndexerImpl( typeResolver, indexers, paramTypes );
			if ( selIndexer != null )
			{
				return GetIndexerType( selIndexer, out getAccessorName, out setAccessorName );
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Every CodeDOM type reference in this class becomes a name here, for the base-type
		/// lookups as well as for the reported type names.
		/// </summary>
		private static string GetTypeFullName( CodeTypeReference typeRef )
		{
			return COBOLCodeUtil.GetTypeExternalName( typeRef );
		}

		/// <summary>
		/// ScopeMask covers Abstract, Final, Static, Override and Const. Only a scope equal to
		/// Static counts, so a Const field is not static by this test.
		/// </summary>
		private static bool IsStaticMember( MemberAttributes attributes )
		{
			return ( attributes & MemberAttributes.ScopeMask ) == MemberAttributes.Static;
		}

		/// <summary>
		/// Only an access of exactly Private counts; Family, Assembly and their combinations are
		/// all treated as visible.
		/// </summary>
		private static bool IsPrivateMember( MemberAttributes attributes )
		{
			return ( attributes & MemberAttributes.AccessMask ) == MemberAttributes.Private;
		}

		private static bool IsPrivateProperty( PropertyInfo propInfo )
		{
			// GetGetMethod(true) also returns non-public accessors, so a private getter or setter
			// is seen. The property is private only when every accessor it has is private, so a
			// public getter with a private setter can still be read.
			MethodInfo accessor = propInfo.GetGetMethod(true);
			if ( ( accessor != null ) && !accessor.IsPrivate )
				return false;
			accessor = propInfo.GetSetMethod(true);
			if ( ( accessor != null ) && !accessor.IsPrivate )
				return false;
			return true;
		}

		/// <summary>
		/// An event counts as private if either its add or its remove accessor is private, a
		/// stricter test than the one used for properties.
		/// </summary>
		private static bool IsPrivateEvent( EventInfo eventInfo )
		{
			MethodInfo accessor = eventInfo.GetAddMethod(true);
			if ( accessor.IsPrivate )
				return true;
			accessor = eventInfo.GetRemoveMethod(true);
			if ( accessor.IsPrivate )
				return true;
			return false;
		}

		/// <summary>
		/// Maps a candidate of either representation to its return type name; anything else is
		/// treated as an internal error.
		/// </summary>
		private static string GetMethodType( object method )
		{
			if ( method is MethodInfo )
			{
				return ((MethodInfo)method).ReturnType.FullName;
			}
			else if ( method is CodeMemberMethod )
			{
				return GetTypeFullName( ((CodeMemberMethod)method).ReturnType );
			}
			else
			{
				throw new UnexpectedExecutionPathException();
			}
		}

		/// <summary>
		/// Reflection indexers report their real accessor names, which differ from get_Item when
		/// the indexer has been given another name. CodeDOM indexers are given get_Item and
		/// set_Item whenever HasGet or HasSet is set.
		/// </summary>
		private static string GetIndexerType( object indexer, out string getAccessorName,
				out string setAccessorName )
		{
			if ( indexer is PropertyInfo )
			{
				PropertyInfo propInfo = (PropertyInfo)indexer;

				MethodInfo accessor = propInfo.GetGetMethod(true);
				getAccessorName = accessor == null ? null : accessor.Name;
				accessor = propInfo.GetSetMethod(true);
				setAccessorName = accessor == null ? null : accessor.Name;

				return propInfo.PropertyType.FullName;
			}
			else if ( indexer is CodeMemberProperty )
			{
				CodeMemberProperty propDom = (CodeMemberProperty)indexer;

				getAccessorName = propDom.HasGet ? "get_Item" : null;
				setAccessorName = propDom.HasSet ? "set_Item" : null;

				return GetTypeFullName( propDom.Type );
			}
			else
			{
				throw new UnexpectedExecutionPathException();
			}
		}

		/// <summary>
		/// Used whenever a type argument, or a base type returned by the resolver, is neither a
		/// Type nor a CodeTypeDeclaration. The message names the variable and shows the object's
		/// ToString.
		/// </summary>
		private Exception CreateUnknownTypeRepresentationException( string varName, object type )
		{
			return new CodeDomInternalException(
				string.Format( "The variable (or parameter) '{0}'({1}) doesn't represent type.",
				varName, type.ToString()) );
		}
		
		/// <summary>
		/// Type.GetProperty throws AmbiguousMatchException when several properties with the name
		/// are visible, as when a derived class hides one with new. The retry asks one class at a
		/// time with DeclaredOnly, from typeInfo upwards, and keeps the first match, which is the
		/// most derived declaration.
		/// </summary>
		private PropertyInfo GetProperty( Type typeInfo, string memberName, BindingFlags flags )
		{
			PropertyInfo prop;
			
			try
			{
				prop = typeInfo.GetProperty( memberName, flags );
			}
			catch ( AmbiguousMatchException ame )
			{
				// Retry searching from base type.
				BindingFlags flags2 = flags | BindingFlags.DeclaredOnly;
				Type type2 = typeInfo;
				prop = null;
				while ( type2 != null )
				{
					prop = type2.GetProperty( memberName, flags2 );
					if ( prop != null )
					{
						break;
					}
					type2 = type2.BaseType;
				}

				// type2 is null only when the loop ran past the root without a match, and then the
				// original exception is thrown again.
				if ( type2 == null )
				{
					throw ame;
				}
			}

			return prop;
		}
	}
}
