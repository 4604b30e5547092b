using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System;
using System.Xml;

namespace Tools.Xml
{

	/// <summary>A helper class for xml parsing.</summary>
	/// Allow you to add children of this node reader :
	/// - declare Child Node Readers with a fixed Name ;
	/// - use the property HasChilds in order to read the child nodes.
	/// When you subclass:
	/// - override the EndRead function to return your load data ;
	/// - override the CanRead function :
	/// to tell how the reader can recognize that it can be used ;
	/// - override the StartRead function to initialize your node reader ;
	/// - override the ChildEndRead function to add the child else in a specific container.
	/// Tips: in order to find your target XML Node use this syntax (in the StartRead function for instance):
	/// {"if(IsReading && (xmlReader.NodeType == XmlNodeType.Element) && (xmlReader.Name == "Address"))"}
	/// \deprecated CustomNodeReader is deprecated, new process must use XmlSerializer 
    public class CustomNodeReader
    {
		#region constants and statics 

		public delegate void ReadStartedEventHandler(XmlReader xmlReader);
		public delegate void RootReadEventHandler(XmlReader xmlReader);
		public delegate void ChildsReadingStartedEventHandler(XmlReader xmlReader);
		public delegate void ChildsReadingEndedEventHandler(XmlReader xmlReader);
		public delegate void ChildReadingStartedEventHandler(XmlReader xmlReader, IReaderProvider readerProvider);
		public delegate void ChildReadingEndedEventHandler(XmlReader xmlReader, IReaderProvider readerProvider, object childEndReadData);
		public delegate void ReadEndedEventHandler(XmlReader xmlReader, object endReadData);
		public delegate void EndReadDataProcessorDelegate(object loadData);

		protected const string _FunctionNameCustomNodeReader = "CustomNodeReader";
		protected const string _FunctionNameRegisterChildReader = "RegisterChildReader";
		protected const string _FunctionNameUnregisterChildReader = "UnregisterChildReader";
		protected const string _FunctionNameUnregisterChildReaders = "UnregisterChildReaders";
		protected const string _FunctionNameCanRead = "CanRead";
		protected const string _FunctionNameFindMatchingRegisteredReader = "FindMatchingRegisteredReader";
		protected const string _FunctionNameRead = "Read";
		protected const string _FunctionNameReadRoot = "ReadRoot";
		protected const string _FunctionNameChildEndRead = "ChildEndRead";
		protected const string _FunctionNameEndRead = "EndRead";
		protected const string _FunctionNameGetAttributeValue = "GetAttributeValue";
		
		protected const string _ParameterNameReaderProvider = "readerProvider";
		protected const string _ParameterNameMyName = "myName";
		protected const string _ParameterNameXmlReader = "xmlReader";
		protected const string _ParameterNameChildEndReadData = "childEndReadData";
		protected const string _ParameterNameAttributeName = "attributeName";
		
		protected const string _ErrorMsgNullParameter = "{0}-{1} : null is not allowed for parameter : \"{2}\".";
		protected const string _ErrorMsgCanNotRegisterReaderWhileReading = "{0}-{1} : can't register a reader while reading.";
		protected const string _ErrorMsgReaderProviderAlreadyRegistered = "{0}-{1} : this ReaderProvider is already registered : \"{2}\".";
		protected const string _ErrorMsgCanNotUnregisterReaderWhileReading = "{0}-{1} : can't unregister a reader while loading.";
		protected const string _ErrorMsgCanNotUnregisterUnregisteredReader = "{0}-{1} : can't unregister the not registered reader : \"{2}\".";
		protected const string _ErrorMsgNodeNameNullOrEmptyWithCheckAsked = "{0}-{1} : this ReaderProvider node name can't be null or empty when MustCheckNodeName return true : \"{2}\".";
		protected const string _ErrorMsgProvidedReaderIsNull = "{0}-{1} : the loader from this ReaderProvider can't be null : \"{2}\".";


		#endregion

        private readonly string readerName = string.Empty;
        private readonly List<ReaderData> registeredReaderDatas = new List<ReaderData>();
		private XmlReader providedXmlReader = null;

		protected readonly ReaderProviderMatcher readerProviderMatcher = new ReaderProviderMatcher();

		private bool hasChilds = false;
		private bool isReading = false;

		/// \param myName the name of the XmlNodeReader ;
		/// it is used to log debug messages when errors occur in order to know what node reader is responsible for the debug message.
        /// \retval constructor
		public CustomNodeReader(string myName)
        {
            // Only a debug assertion guards the name; in a release build a null or empty name is
            // stored as given.
            Debug.Assert(!(string.IsNullOrEmpty(myName)), string.Format(CultureInfo.InvariantCulture, _ErrorMsgNullParameter, GetType().FullName, _FunctionNameCustomNodeReader, _ParameterNameMyName));

			readerName = myName;
            return;
        }

        public virtual string Name { get { return readerName; } }

		public virtual void Initialize() 
		{
			return;
		}

		public virtual void Release()
		{ 
			return;
		}
 
		/// \retval void no data returned
		public void RegisterChildReader(IReaderProvider readerProvider)
		{
			RegisterChildReader(readerProvider, null);
		}

        public void RegisterChildReader(IReaderProvider readerProvider, EndReadDataProcessorDelegate endReadDataProcessorDelegate)
        {
			Debug.Assert(readerProvider != null, string.Format(CultureInfo.InvariantCulture, _ErrorMsgNullParameter, GetType().FullName, _FunctionNameRegisterChildReader, _ParameterNameReaderProvider));
			Debug.Assert(!isReading, string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotRegisterReaderWhileReading, GetType().FullName, _FunctionNameRegisterChildReader));
			
			// The shared matcher is reused for every lookup, so registering or unregistering from
			// two threads at once can compare against the wrong provider.
			readerProviderMatcher.MyReaderProvider = readerProvider;
			Predicate<ReaderData> isRegisteredReader = readerProviderMatcher.ReaderDataMatches;
            // Providers are compared by reference, so two distinct provider objects for the same
            // node name can both be registered.
            bool alreadyRegistered = registeredReaderDatas.Exists(isRegisteredReader);

            if (!alreadyRegistered)
            {
                registeredReaderDatas.Add(new ReaderData(readerProvider, endReadDataProcessorDelegate));
                // Any successful registration switches child reading on, even if a subclass had
                // set HasChilds to false.
                HasChilds = true;
            }
            else
            {
				Debug.Fail(string.Format(CultureInfo.InvariantCulture, _ErrorMsgReaderProviderAlreadyRegistered, GetType().FullName, _FunctionNameRegisterChildReader, readerProvider));
            }
			return;
		}

		/// \retval void no data returned
		public void UnregisterChildReader(IReaderProvider readerProvider)
		{
			Debug.Assert(!isReading, string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotUnregisterReaderWhileReading, GetType().FullName, _FunctionNameUnregisterChildReader));
			Debug.Assert(readerProvider != null, string.Format(CultureInfo.InvariantCulture, _ErrorMsgNullParameter, GetType().FullName, _FunctionNameUnregisterChildReader, _ParameterNameReaderProvider));

			readerProviderMatcher.MyReaderProvider = readerProvider;
			Predicate<ReaderData> isRegisteredReader = readerProviderMatcher.ReaderDataMatches;
            ReaderData registeredReader = registeredReaderDatas.Find(isRegisteredReader);
			if (registeredReader != null)
			{
				registeredReaderDatas.Remove(registeredReader);
				// HasChilds goes back to false only when the last registered reader is removed.
				if (!(registeredReaderDatas.Count > 0))
				{
					hasChilds = false;
				}
			}
			else
			{
				Debug.Fail(string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotUnregisterUnregisteredReader, GetType().FullName, _FunctionNameUnregisterChildReader, readerProvider));
			}
			return;
		}

		/// \retval void no data returned
		public void UnregisterChildReaders()
		{
			Debug.Assert(!isReading, string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotUnregisterReaderWhileReading, GetType().FullName, _FunctionNameUnregisterChildReaders));

			registeredReaderDatas.Clear();
			hasChilds = false;
			return;
		}

		protected ReaderData FindMatchingRegisteredReader()
        {
            ReaderData readerData = null;
			// The current node name is read once before the loop; every registered reader is
			// tested against the same node.
			string currentNodeName = NodeName;

			// 1st Matching rule : only one reader provider is allowed to return a true for a specific node.
            ReaderData registeredReaderData;
			int count = registeredReaderDatas.Count;
			// Readers are tried in registration order and the first that matches wins, so an
			// earlier broad reader hides later specific ones.
			for (int readerIndex = 0; readerIndex < count; readerIndex++)
			{
				registeredReaderData = registeredReaderDatas[readerIndex];
				// 2nd Matching rule : if a checking method say no then this reader provider can not handle this node,
				// else if all checking methods say yes then this reader provider can handle this node.
				bool nodeCheckingConclusion = true;
				bool atLeastOneCheckingAlgorithmAsked = false;

				// An XML declaration node is only accepted by providers that allow it; a refusal
				// here also skips the name and CanRead checks below.
				if (ProvidedXmlReader.NodeType == XmlNodeType.XmlDeclaration)
				{
					atLeastOneCheckingAlgorithmAsked = true;
					nodeCheckingConclusion &= registeredReaderData.readerProvider.CanHandleXmlDeclarationNode();
				}
				
				// Each check runs only while the conclusion is still true, so a failed earlier
				// check avoids the cost of later ones.
				bool mustCheckNodeName = registeredReaderData.readerProvider.MustCheckNodeName && nodeCheckingConclusion;
				if (mustCheckNodeName) 
				{
					atLeastOneCheckingAlgorithmAsked = true;
					string providedNodeName = registeredReaderData.readerProvider.NodeName;
					Debug.Assert(!(string.IsNullOrEmpty(providedNodeName)), string.Format(CultureInfo.InvariantCulture, _ErrorMsgNodeNameNullOrEmptyWithCheckAsked, GetType().FullName, _FunctionNameFindMatchingRegisteredReader, registeredReaderData.readerProvider));
					// Name comparison is ordinal and case sensitive against the reader's qualified
					// Name, prefix included.
					nodeCheckingConclusion &= providedNodeName.Equals(currentNodeName);
				}

				bool mustCheckWithCanLoad = registeredReaderData.readerProvider.MustCheckWithCanLoad && nodeCheckingConclusion;
				if (mustCheckWithCanLoad)
				{
					atLeastOneCheckingAlgorithmAsked = true;
					// Testing with CanRead takes a reader from the provider and must hand it back
					// with ReleaseReader, or a later GetReader on a single use provider asserts.
					CustomNodeReader reader = registeredReaderData.readerProvider.GetReader ();
					Debug.Assert(reader != null, string.Format(CultureInfo.InvariantCulture, _ErrorMsgProvidedReaderIsNull, GetType().FullName, _FunctionNameFindMatchingRegisteredReader, registeredReaderData.readerProvider));
					nodeCheckingConclusion &= reader.CanRead(ProvidedXmlReader);
					registeredReaderData.readerProvider.ReleaseReader ();
				}

				// A provider that asks for no check at all never matches, even though every check
				// it did not ask for counts as passed.
				if (atLeastOneCheckingAlgorithmAsked && nodeCheckingConclusion)
				{
					readerData = registeredReaderData;
					break;
				}
			}
			return readerData;
		}

		/// (GENERAL-PURPOSE METHOD)
		/// \retval bool true if the XmlNodeReader can load the XML node, false otherwise
		public virtual bool CanRead(XmlReader xmlReader)
		{
			// The base reader declines every node; only providers that check by name can use it
			// without overriding this.
			return false;
		}

		protected bool HasChilds
		{
			get { return hasChilds; }
			set { hasChilds = value; }
		}

		protected XmlReader ProvidedXmlReader { get { return providedXmlReader; } }

		public event ReadStartedEventHandler ReadingStarted;

		protected virtual void StartRead()
		{
		}

        public event RootReadEventHandler RootRead;
		
        protected virtual void ReadRoot()
        {
        }

		public event ChildsReadingStartedEventHandler ChildsReadingStarted;
		public event ChildsReadingEndedEventHandler ChildsReadingEnded;
        public event ChildReadingStartedEventHandler ChildReadingStarted;
		public event ChildReadingEndedEventHandler ChildReadingEnded;

		protected void ReadChilds()
        {
			if (ChildsReadingStarted != null)
			{
				ChildsReadingStarted(providedXmlReader);
			}

			// The first Read moves past the current node, so the parent element itself is never
			// offered to the child readers.
			bool read = ProvidedXmlReader.Read();
            while (read)
            {
                // Only element nodes are matched; text, comments and other nodes between children
                // are skipped.
                if (NodeType == XmlNodeType.Element)
                {
					ReaderData readerData = FindMatchingRegisteredReader();

                    if (readerData != null)
                    {
						XmlReader xmlSubtreeReader;

						// The XMLNode(reader) to use when parsing inner content of the found element, 
						// must stop on the element that contains the content end.
						using (xmlSubtreeReader = ProvidedXmlReader.ReadSubtree())
						{
							// The subtree reader starts in the Initial state, so this Read places
							// it on the child element before the child reader sees it.
							bool hasSubtreeContent = xmlSubtreeReader.Read();

							if (hasSubtreeContent)
							{
								CustomNodeReader childNodeXmlNodeReader = readerData.readerProvider.GetReader ();
								Debug.Assert(childNodeXmlNodeReader != null, string.Format(CultureInfo.InvariantCulture, _ErrorMsgProvidedReaderIsNull, GetType().FullName, _FunctionNameFindMatchingRegisteredReader, readerData.readerProvider));

								if (ChildReadingStarted != null)
								{
									ChildReadingStarted(providedXmlReader, readerData.readerProvider);
								}
								// Order per child: started event, Initialize, Read, Release, give
								// the reader back to its provider, then the registration delegate,
								// ChildEndRead and the ended event.
								childNodeXmlNodeReader.Initialize();
								object childNodeEndReadData = childNodeXmlNodeReader.Read (xmlSubtreeReader);
								childNodeXmlNodeReader.Release();
								// The reader is returned to its provider before the data is
								// processed, so the data must not depend on that reader staying
								// alive.
								readerData.readerProvider.ReleaseReader ();
								if (readerData.endReadDataProcessorDelegate != null)
								{
									readerData.endReadDataProcessorDelegate(childNodeEndReadData);
								}
								ChildEndRead(readerData.readerProvider, childNodeEndReadData);
								if (ChildReadingEnded != null)
								{
									ChildReadingEnded(providedXmlReader, readerData.readerProvider, childNodeEndReadData);
								}
							}
							xmlSubtreeReader.Close();
						}
					}
                }
				// After a matched child, this Read moves on from the child's end element, so
				// nested elements of that child are never seen here.
				read = ProvidedXmlReader.Read();
			}
			if (ChildsReadingEnded != null)
			{
				ChildsReadingEnded(providedXmlReader);
			}
			return;
		}

		protected virtual void ChildEndRead(IReaderProvider readerProvider, object childEndReadData)
		{
		}

		public event ReadEndedEventHandler ReadEnded;
		
		protected virtual object EndRead()
		{
			return null;
		}

		/// \param xmlReader the XML node to parse, must not be null.
		public object Read(XmlReader xmlReader)
		{
			Debug.Assert(xmlReader != null, string.Format(CultureInfo.InvariantCulture, _ErrorMsgNullParameter, GetType().FullName, _FunctionNameRead, _ParameterNameXmlReader));

			// IsReading stays true for the whole read so registration changes are refused
			// meanwhile; an exception from a step leaves it true and keeps the reader.
			isReading = true;

			providedXmlReader = xmlReader;
			// A fresh reader is moved to its first content node, skipping the declaration,
			// comments and whitespace; a reader already in use is left on its current node.
			if (providedXmlReader.ReadState == ReadState.Initial)
			{
				providedXmlReader.MoveToContent ();
			}

			// Order of steps: StartRead, started event, ReadRoot, root event, children when any
			// are registered, EndRead, ended event.
			StartRead ();
			if (ReadingStarted != null)
			{
				ReadingStarted(providedXmlReader);
			}
			ReadRoot ();
			if (RootRead != null)
			{
				RootRead (providedXmlReader);
			}
			if (HasChilds)
			{
				ReadChilds ();
			}
			object endReadData = EndRead();
			if (ReadEnded != null)
			{
				ReadEnded(providedXmlReader, endReadData);
			}

			// The reader is dropped after each read so the same node reader can be used again on
			// another document.
			providedXmlReader = null;
			isReading = false;

			return endReadData;
		}

		/// <summary>
		/// Outside a read there is no reader, so NodeType gives None and NodeName gives null
		/// instead of throwing.
		/// </summary>
		protected XmlNodeType NodeType { get { return _GetNodeType(ProvidedXmlReader); } }
		protected static XmlNodeType _GetNodeType(XmlReader xmlReader) 
		{
			XmlNodeType nodeType = XmlNodeType.None;
			if (xmlReader != null)
			{
				nodeType = xmlReader.NodeType; 
			}
			return nodeType;
		}

		protected string NodeName { get { return _GetNodeName(ProvidedXmlReader); } }
		
		public bool IsReading { get { return isReading; } }
		
		protected static string _GetNodeName(XmlReader xmlReader)
		{
			string name = null;
			if (xmlReader != null)
			{
				name = xmlReader.Name; 
			}
			return name;
		}

		protected string GetAttributeValue(string attributeName)
		{
			Debug.Assert (!string.IsNullOrEmpty(attributeName), string.Format(CultureInfo.InvariantCulture, _ErrorMsgNullParameter, GetType().FullName, _FunctionNameGetAttributeValue, _ParameterNameAttributeName));

			string attributeValue = null;
			bool isStringNullOrEmpty = string.IsNullOrEmpty(attributeName);
            if (!isStringNullOrEmpty)
            {
				// The indexer returns null when the current node lacks the attribute.
				attributeValue = ProvidedXmlReader[attributeName];
            }
			return attributeValue;
		}



		/// <summary>
		/// Base of the providers that are matched against child nodes; all three checks are off by
		/// default, so a provider must turn one on or it never matches.
		/// </summary>
		public abstract class ReaderProviderBase : IReaderProvider
		{
			#region Constants

			protected const string _FunctionNameGetReader = "GetReader";
			protected const string _FunctionNameReleaseReader = "ReleaseReader";
			
			protected const string _ErrorMsgReaderAlreadyGot = "{0}-{1} : GetReader has already been called. Call ReleaseReader before call GetReader again.";
			protected const string _ErrorMsgReaderNotGot = "{0}-{1} : GetReader has not been called. Call GetReader before call ReleaseReader.";

			#endregion

			protected bool mustCheckNodeName = false;
			private string nodeName = null;
			protected bool mustCheckWithCanLoad = false;
            protected bool canHandleXmlDeclarationNode = false;

			public abstract CustomNodeReader GetReader();

			public abstract void ReleaseReader();

			public bool MustCheckNodeName { get { return mustCheckNodeName; } set { mustCheckNodeName = value; } }

			public string NodeName { get { return nodeName; } set { nodeName = value; } }

			public bool MustCheckWithCanLoad { get { return mustCheckWithCanLoad; } set { mustCheckWithCanLoad = value; } }

			public bool CanHandleXmlDeclarationNode() { return canHandleXmlDeclarationNode; }
		}
		
		#region Contextual classes

		#region ContextualReaderProviderBase

		/// ReaderProviderBase stores a ContextType.
		/// This Context is useful when you have only one instance of reader provider for one and only one reader.
		/// You must subclass it for each reader you need to register.
		/// Then override the virtual functions :\n
		/// - GetReader and ReleaseReader if you wish static specialization ;
		public abstract class ContextualReaderProviderBase<ContextType> : ReaderProviderBase where ContextType : class
        {
			private readonly ContextType readerContext;

			public ContextualReaderProviderBase(ContextType myReaderContext)
			{
				readerContext = myReaderContext;
				return;
			}

			public ContextType ReaderContext { get { return readerContext; } }
		}

		#endregion

		#region ContextualDynamicReaderProviderBase
		
		/// ContextualDynamicReaderProviderBase stores a ContextType.
		/// This Context is useful when you have only one instance of reader provider for many readers.
		/// You must subclass it for each reader you need to register.
		/// This class abstracts reader management and try to ensure that there is only one and only one GetReader and ReleaseReader call.
		/// Then override the virtual functions :\n
		/// - CreateReader that have to create a reader ;
		/// All GetReader will be forwarded to CreateReader if there isn't a CreateReader call already.
		/// - you can override the GetReader if you have to modify or to notify something but you should call the base to really get the reader.
		/// You can override the ReleaseReader if you have to modify or to notify something but you should call the base to really release the reader.
		/// - you can override the DestroyReader if your reader needs to do something before its destruction, but you should call the base to really release the reader.
		public abstract class ContextualDynamicReaderProviderBase<ContextType> : ReaderProviderBase where ContextType : class
        {
			private readonly ContextType readerContext;
			private CustomNodeReader reader = null;
			private int getReaderCallsCount = 0;

			private bool allowMultipleGet = false;
			private bool checkForGetReleaseSynchronization = true;
			private bool allowPersistentReader = false;

			#region Constants

			protected const string _FunctionNameContextualDynamicReaderProviderBase = "ContextualDynamicReaderProviderBase";
			protected const string _ErrorMsgReaderNotCreated = "{0}-{1} : reader has not been created.";
			protected const string _ErrorMsgReaderNotDestroyed = "{0}-{1} : warning : reader should have been destroyed before re-create it.";
			protected const string _ErrorMsgMultipleGetCallsNotAllowed = "{0}-{1} : multiple calls to this function are not allowed, call ReleaseReader before.";
			protected const string _ErrorMsgTooManyCallsToRelease = "{0}-{1} : more calls to ReleaseReader than calls to GetReader.";
			protected const string _ErrorMsgNotEnoughCallsToRelease = "{0}-{1} : less calls to ReleaseReader than calls to GetReader.";

			#endregion

			public ContextualDynamicReaderProviderBase(ContextType myReaderContext)
			{
				readerContext = myReaderContext;
				return;
			}

			~ContextualDynamicReaderProviderBase()
			{
				// Runs in the finalizer, so an unbalanced GetReader is only reported when the
				// provider is collected, and only in debug builds.
				Debug.Assert (!CheckForGetReleaseSynchronization || (getReaderCallsCount == 0), string.Format (CultureInfo.InvariantCulture, _ErrorMsgNotEnoughCallsToRelease, GetType().FullName, _FunctionNameContextualDynamicReaderProviderBase));
				return;
			}

			protected ContextType ReaderContext { get { return readerContext; } }

			protected abstract CustomNodeReader CreateReader ();

			/// <summary>
			/// Reader is the current reader.
			/// </summary>
			/// Contains the current reader. This pointer is manipulated by the GetReader function.
			protected CustomNodeReader Reader { get { return reader; } set { reader = value; } }

			protected bool AllowMultipleGet { get { return allowMultipleGet; } set { allowMultipleGet = value; } }

			protected bool CheckForGetReleaseSynchronization { get { return checkForGetReleaseSynchronization; } set { checkForGetReleaseSynchronization = value; } }

			protected bool AllowPersistentReader { get { return allowPersistentReader; } set { allowPersistentReader = value; } }

			public override CustomNodeReader GetReader ()
			{
				CustomNodeReader getReader = null;

				// The first get creates a new reader; further gets share it only when
				// AllowMultipleGet is set, otherwise they return null.
				if (getReaderCallsCount == 0)
				{
					// With AllowPersistentReader an existing reader is still replaced by a new one
					// here, not reused.
					Debug.Assert (reader == null || AllowPersistentReader, string.Format (CultureInfo.InvariantCulture, _ErrorMsgReaderNotDestroyed, GetType().FullName, _FunctionNameGetReader));
					reader = CreateReader ();
					Debug.Assert (reader != null, string.Format (CultureInfo.InvariantCulture, _ErrorMsgReaderNotCreated, GetType().FullName, _FunctionNameGetReader));

					getReader = reader;
					
					getReaderCallsCount ++;
				}
				else
				{
					Debug.Assert (AllowMultipleGet, string.Format(CultureInfo.InvariantCulture, _ErrorMsgMultipleGetCallsNotAllowed, GetType().FullName, _FunctionNameGetReader));

					if (AllowMultipleGet)
					{
						getReader = reader;

						// Do not deal with reader, because it has already been created.
						getReaderCallsCount ++;
					}
				}
				return getReader;
			}

			public override void ReleaseReader ()
			{
				if (getReaderCallsCount > 0)
				{
					getReaderCallsCount --;
					// The reader is dropped when the last outstanding get is released, unless it
					// is kept persistent.
					if ((getReaderCallsCount == 0) && !AllowPersistentReader)
					{
						DestroyReader ();
					}
				}
				else
				{
					// An extra release leaves the count at zero; it is only reported when
					// synchronization checking is on.
					Debug.Assert (!CheckForGetReleaseSynchronization, string.Format (CultureInfo.InvariantCulture, _ErrorMsgTooManyCallsToRelease, GetType().FullName, _FunctionNameReleaseReader));
				}
			}

			protected virtual void DestroyReader()
			{
				reader = null;
			}
		}
		
		#endregion

		#endregion

		#region Context less classes

		#region StaticReaderProvider
		
		/// <summary>
		/// Hands out one fixed reader and allows only one get at a time, so the same reader cannot
		/// be used for nested matching elements.
		/// </summary>
		public class StaticReaderProvider : ReaderProviderBase
        {
			protected CustomNodeReader staticReader;
			protected bool readerGot = false;

			protected const string _FunctionNameSetReader = "SetReader";

			protected const string _ErrorMsgCanNotChangeGottenReader = "{0}-{1} : can not change reader while it is used.";

			public StaticReaderProvider(CustomNodeReader reader)
			{
				SetReader (reader);
				return;
			}

			public void SetReader(CustomNodeReader reader)
			{
				Debug.Assert(!readerGot, string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotChangeGottenReader, GetType().FullName, _FunctionNameSetReader));

				// A null reader is accepted here and only reported when it is fetched for matching
				// or reading.
				staticReader = reader;
				return;
			}

			public override CustomNodeReader GetReader()
			{
				Debug.Assert (!readerGot, string.Format(CultureInfo.InvariantCulture, _ErrorMsgReaderAlreadyGot, GetType().FullName, _FunctionNameGetReader));

				readerGot = true;
				return staticReader;
			}
			public override void ReleaseReader ()
			{
				Debug.Assert (readerGot, string.Format(CultureInfo.InvariantCulture, _ErrorMsgReaderNotGot, GetType().FullName, _FunctionNameReleaseReader));

				readerGot = false;
			}
		}

		#endregion

		#region StaticReaderProviderFromName
		
		public class StaticReaderProviderFromName : StaticReaderProvider
        {
            /// <summary>A nice and easy way to register your reader provider : one node == one reader.</summary>
            /// <param name="myReader">My reader that can load myNodeName top node.</param>
            /// <param name="myNodeName">My node's name.</param>
            /// <retval>constructor</retval>
            public StaticReaderProviderFromName(CustomNodeReader myReader, string myNodeName) : base(myReader)
				{
					NodeName = myNodeName;
					MustCheckNodeName = true;
					return;
				}
		}

		#endregion
		
		#endregion
		
		#region Class ReaderProviderMatcher
		
		/// PredicateClass used to find the corresponding reader provider.
		protected class ReaderProviderMatcher
        {
            private IReaderProvider readerProvider = null;
			public IReaderProvider MyReaderProvider { get { return readerProvider; }
				set { readerProvider = value; } }

			public bool ReaderDataMatches(ReaderData readerData)
            {
                bool match = false;

                // Reference equality: an equal but distinct provider object does not match.
                if (readerData.readerProvider == MyReaderProvider)
                {
                    match = true;
                }
                return match;
            }
        }
		
		#endregion

		#region Class ReaderData
		
		protected class ReaderData
		{
			public readonly IReaderProvider readerProvider;
			public EndReadDataProcessorDelegate endReadDataProcessorDelegate;

			public ReaderData(IReaderProvider myReaderProvider, EndReadDataProcessorDelegate myEndReadDataProcessorDelegate)
			{
				readerProvider = myReaderProvider;
				endReadDataProcessorDelegate = myEndReadDataProcessorDelegate;
			}
		}
		
		#endregion

		#region Interface IReaderProvider

		public interface IReaderProvider
        {
			CustomNodeReader GetReader();
			void ReleaseReader();

			/// This value tell if the XmlNodeReader must check for the nodeName field
			bool MustCheckNodeName { get; }
			/// This value is the nodeName to check if the MustCheckNodeName value returns true (else the nodeName is not checked).
			string NodeName { get; }
			/// This value tell if the XmlNodeReader must check for the result of the CanRead function
			bool MustCheckWithCanLoad { get; }

            bool CanHandleXmlDeclarationNode();
		}
		
		#endregion
	}
}
