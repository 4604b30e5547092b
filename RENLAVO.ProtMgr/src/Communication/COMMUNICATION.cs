using System;using System.Collections.Generic;using System.Diagnostics;using System.Xml;using ArchitectureLayer.Architecture;using RENLAVO.ProtMgr.Architecture;using Tools;
namespace RENLAVO.ProtMgr.Communication {public class Connection {public ConnectionParams connectionParams;public string connectionId;public int connectionNumber;public Connection(ConnectionParams parameters,string connectionId){this.connectionParams=parameters;this.connectionId=connectionId;this.connectionNumber=1;}}public abstract class ConnectionParams {protected ConnectionParams(){}}public abstract class PhysicalProtocol:Protocol{protected const string SEND_AND_RECEIVE="SendAndReceive";protected const string DECAPSULATE_FRAME="DecapsulateFrame";protected const string ENCAPSULATE_FRAME="EncapsulateFrame";private Dictionary<string,Dictionary<string,Delegate>> protocolsDelegates;private List<Connection> openedConnections;private bool physicalProtocolConnected;protected PhysicalProtocol(string id,IKernel kernel,ProtocolsManagerBrick protocolManager):base(id,kernel,protocolManager){this.openedConnections=new List<Connection>();this.physicalProtocolConnected=false;this.protocolsDelegates=new Dictionary<string,Dictionary<string,Delegate>>();}protected abstract bool ConnectDefault();protected abstract bool DisconnectDefault();protected abstract void AbortDefault();protected abstract ConnectionParams CreateConnectionParams(params object[] arguments);protected abstract string GetConnectionIdFromDisconnect(params object[] arguments);protected abstract string GetConnectionIdFromAbort(params object[] arguments);public abstract void SetUserConnectionInfo(XmlReader inputReader);public abstract string GetUserConnectionInfoAsXml();public abstract object[] GetUserConnectionInfoAsObjects();public void CloseDefaultConnection(){uint i=0;while(this.physicalProtocolConnected&&i<3){this.physicalProtocolConnected=!this.DisconnectDefault();i++;}if(this.physicalProtocolConnected){this.AbortDefault();}}public override object[] Connect(params object[] arguments){object[] connectionInformation=null;ConnectionParams parameters=this.CreateConnectionParams(arguments);foreach (Connection connection in this.openedConnections){if(connection.connectionParams.Equals(parameters)){connectionInformation=new object[]{connection.connectionId};connection.connectionNumber++;break;}}if(connectionInformation==null){connectionInformation=base.Connect(arguments);if(connectionInformation!=null&&connectionInformation.Length>0){Connection newConnection=new Connection(parameters,(string)connectionInformation[0]);this.openedConnections.Add(newConnection);Debug.WriteLine("Test Com : Connect physical layer in RENLAVO.");}}return connectionInformation;}public override object[] Disconnect(params object[] arguments){object[] connectionInformation=null;string connectionId=this.GetConnectionIdFromDisconnect(arguments);Connection foundConnection=null;foreach (Connection connection in this.openedConnections){if(connection.connectionId.Equals(connectionId)){connectionInformation=new object[]{connectionId};foundConnection=connection;foundConnection.connectionNumber--;break;}}Debug.Assert(connectionInformation!=null);if(foundConnection.connectionNumber==0){connectionInformation=base.Disconnect(arguments);if(connectionInformation==null){this.openedConnections.Clear();}else{this.openedConnections.Remove(foundConnection);}Debug.WriteLine("Test Com : Disconnect physical layer in RENLAVO.");}return connectionInformation;}public override void Abort(params object[] arguments){bool connectionFinded=false;string connectionId=this.GetConnectionIdFromAbort(arguments);Connection foundConnection=null;foreach (Connection connection in this.openedConnections){if(connection.connectionId.Equals(connectionId)){connectionFinded=true;foundConnection=connection;foundConnection.connectionNumber--;break;}}Debug.Assert(connectionFinded);if(foundConnection.connectionNumber==0){base.Abort(arguments);this.openedConnections.Remove(foundConnection);}}public override void NotifyParentConnectionClosed(){if(this.subProtocol==null){this.CloseDefaultConnection();}else{base.NotifyParentConnectionClosed();}}protected byte[] EncapsulateAndSend(byte[] frame){Debug.Assert(this.protocolsDelegates.ContainsKey(this.ParentProtocol.Id));byte[] response=null;if(this.protocolsDelegates.ContainsKey(this.ParentProtocol.Id)){SendAndReceiveDelegate sendAndReceive=(SendAndReceiveDelegate)this.protocolsDelegates[this.ParentProtocol.Id][PhysicalProtocol.SEND_AND_RECEIVE];
// The send delegate is chosen by the parent protocol's id, so each parent must have registered
// through RegisterProtocolEncapsulation. When the id is missing, the response stays null and the
// caller treats it as a failed send.
response=sendAndReceive(frame);
}return response;}protected override byte[] DecapsulateFrame(byte[] frameToDecapsulate){Debug.Assert(this.protocolsDelegates.ContainsKey(this.ParentProtocol.Id));byte[] result=null;if(this.protocolsDelegates.ContainsKey(this.ParentProtocol.Id)){DecapsulateFrameDelegate decapsulateFrame=(DecapsulateFrameDelegate)this.protocolsDelegates[this.ParentProtocol.Id][PhysicalProtocol.DECAPSULATE_FRAME];
// The unwrapping delegate is looked up by the parent's id, like the send delegate. An unregistered
// parent gives null, which SendData treats as an error.
result=decapsulateFrame(frameToDecapsulate);
}return result;}protected override byte[] EncapsulateFrame(object[] connectionInfo,byte[] frameToEncapsulate){Debug.Assert(this.protocolsDelegates.ContainsKey(this.ParentProtocol.Id));byte[] result=null;if(this.protocolsDelegates.ContainsKey(this.ParentProtocol.Id)){EncapsulateFrameDelegate encapsulateFrame=(EncapsulateFrameDelegate)this.protocolsDelegates[this.ParentProtocol.Id][PhysicalProtocol.ENCAPSULATE_FRAME];
// Wrapping also depends on the parent's registration. An unregistered parent yields a null frame,
// which is passed on as the frame to send.
result=encapsulateFrame(connectionInfo,frameToEncapsulate);
}return result;}public byte[] SendEncapsulatedRequest(byte[] encapsulatedRequestToSend){bool connected=false;if(this.physicalProtocolConnected==false){this.physicalProtocolConnected=this.ConnectDefault();connected=true;}
// When the default connection could not be opened, nothing is sent and the response is null.
byte[] response;if(this.physicalProtocolConnected==false){response=null;}else{response=this.EncapsulateAndSend(encapsulatedRequestToSend);}
#region Diconnection after call
// The default connection is dropped only when this call opened it and got no response. A
// successful call leaves it open for the next request, and a connection opened earlier is never
// dropped here. The bitwise & evaluates all three operands, which has no side effect here.
if(this.physicalProtocolConnected&connected&response==null){this.physicalProtocolConnected=!this.DisconnectDefault();}
#endregion
// Null means the connection could not be opened, no delegate was registered for the parent, or the
// send returned nothing.
return response;}
#region Thread
/// <summary>
/// One lock per protocol instance, so SendData calls on the same protocol run one at a time. Calls
/// on different protocols in a chain are not serialized against each other.
/// </summary>
private object newActionLocker=new object();
#endregion Thread
/// <summary>
/// Sends a request either straight to the external "ComRequest" service, when this protocol has no
/// sub-protocol, or down the chain through the base implementation.
/// </summary>
public override object[] SendData(Request request,params object[] arguments){
#region Thread
// The lock is copied to a local, so Exit releases the same object that Enter took.
object localObject=this.newActionLocker;
//The critical section
System.Threading.Monitor.Enter(localObject);
// The finally block releases the lock even when encoding, the external service or decoding throws.
// Without it, later calls would block forever.
try
{
#endregion Thread
// Without a sub-protocol the request must be a SimpleRequestForPhysical, or the cast throws. An
// error response leaves the result null, and the error code, text and description are stored on
// ProtocolsManager for the caller.
object[] result=null;if(this.subProtocol==null){SimpleRequestForPhysical simpleRequest=(SimpleRequestForPhysical)request;string comRequest=simpleRequest.EncodeInPS3Format(arguments);string comResponse=this.kernel.ServicesManager.ExecuteExternalService("ComRequest",comRequest);if(ResponseIsError(comResponse)==false){result=simpleRequest.DecodePS3Format(comResponse);}else{Debug.WriteLine("EKEEKEK : error Send Data"+comResponse);}}else{result=base.SendData(request,arguments);}
#region Thread
// The return runs inside the try, so the lock is released after the result is computed.
return result;
}//End of critical section
finally
{
//Releases the exclusive lock on the specified object.
System.Threading.Monitor.Exit(localObject);
}
#endregion Thread
}protected bool ResponseIsError(string comResponse){bool error=false;if(comResponse!=null&&comResponse!=string.Empty){
// A null or empty response counts as an error with code "unknownError". Otherwise the reader skips
// to the first element, and only a root element named ComError is an error, so any other root
// means success. errorType and description are read before ReadOuterXml, which moves the reader past the element.
XmlReader readerResponse=Tools.Xml.Reading.CreateXmlReader(comResponse,true,true,true,new string[0]);do{readerResponse.Read();}while(readerResponse.NodeType!=XmlNodeType.Element);if(readerResponse.Name=="ComError"){error=true;this.ProtocolsManager.LastErrorCode=readerResponse.GetAttribute("errorType");string description=readerResponse.GetAttribute("description");this.ProtocolsManager.LastError=readerResponse.ReadOuterXml();
// A missing description is stored as an empty string, so callers never read null from
// LastErrorDescription after a ComError.
this.ProtocolsManager.LastErrorDescription=description;if(description==null){this.ProtocolsManager.LastErrorDescription=string.Empty;}}}else{error=true;this.ProtocolsManager.LastErrorCode="unknownError";this.ProtocolsManager.LastErrorDescription=string.Empty;}return error;}protected string SendComRequestToTK(string comRequest){string comResponse=this.kernel.ServicesManager.ExecuteExternalService("ComRequest",comRequest);this.ResponseIsError(comResponse);return comResponse;}protected void RegisterProtocolEncapsulation(string protocolId,SendAndReceiveDelegate sendAndReceiveMethod,DecapsulateFrameDelegate decapsulateFrameMethod,EncapsulateFrameDelegate encapsulateFrameMethod){Debug.Assert(!string.IsNullOrEmpty(protocolId));Debug.Assert(sendAndReceiveMethod!=null);Debug.Assert(decapsulateFrameMethod!=null);Debug.Assert(encapsulateFrameMethod!=null);Dictionary<string,Delegate> delegates=new Dictionary<string,Delegate>();delegates.Add(PhysicalProtocol.SEND_AND_RECEIVE,sendAndReceiveMethod);delegates.Add(PhysicalProtocol.DECAPSULATE_FRAME,decapsulateFrameMethod);delegates.Add(PhysicalProtocol.ENCAPSULATE_FRAME,encapsulateFrameMethod);this.protocolsDelegates.Add(protocolId,delegates);}protected delegate byte[] DecapsulateFrameDelegate(byte[] frameToDecapsulate);protected delegate byte[] EncapsulateFrameDelegate(object[] conectionInfo,byte[] frameToEncapsulate);protected delegate byte[] SendAndReceiveDelegate(byte[] encapsulatedFrame);}public abstract class Protocol {protected IKernel kernel;/// <summary>
/// dico des requêtes
/// </summary>
protected readonly Dictionary<string,Request> requests;/// <summary>
/// Id du protocole
/// </summary>
private readonly string id;/// <summary>
/// Sous protocole
/// </summary>
protected Protocol subProtocol;/// <summary>
/// Protocole supérieur (protocole dont il dépend)
/// </summary>
private Protocol parentProtocol;/// <summary>
/// requete de connect
/// </summary>
private Request connectRequest;/// <summary>
/// requete de disconnect
/// </summary>
private Request disconnectRequest;/// <summary>
/// requete d'abort
/// </summary>
private Request abortRequest;/// <summary>
/// référence au protocol manager
/// </summary>
protected ProtocolsManagerBrick protocolsManager;/// <summary>
/// id du protocole
/// </summary>
public string Id {get{return this.id;}}public Protocol SubProtocol {get{return this.subProtocol;}set{this.subProtocol=value;if(value!=null){value.ParentProtocol=this;}}}public Protocol ParentProtocol {get{return this.parentProtocol;}set{this.parentProtocol=value;}}public ProtocolsManagerBrick ProtocolsManager {get{return this.protocolsManager;}}/// <summary>
/// constructeur du protocole
/// </summary>
/// <param name="id">id du protocole</param>
/// <param name="kernel">référence du kernel</param>
/// <param name="protocolManager">référence du protocol manager</param>
protected Protocol(string id,IKernel kernel,ProtocolsManagerBrick protocolManager){this.id=id;this.protocolsManager=protocolManager;this.requests=new Dictionary<string,Request>();this.kernel=kernel;this.connectRequest=null;this.disconnectRequest=null;this.abortRequest=null;}/// <summary>
/// enregistre la requete de connect
/// </summary>
/// <param name="connectRequest">requete de connect</param>
protected void RegisterConnectRequest(Request connectRequest){this.connectRequest=connectRequest;}/// <summary>
/// enregistre la requete de disconnect
/// </summary>
/// <param name="disconnectRequest"></param>
protected void RegisterDisconnectRequest(Request disconnectRequest){this.disconnectRequest=disconnectRequest;}/// <summary>
/// enregistre la requete d'abort
/// </summary>
/// <param name="abortRequest"></param>
protected void RegisterAbortRequest(Request abortRequest){this.abortRequest=abortRequest;}/// <summary>
/// execute une requête
/// </summary>
/// <param name="requestId">id de la requête</param>
/// <param name="arguments">arguments appliqués à la requête</param>
/// <returns></returns>
public virtual object[] ExecuteCommunicationRequest(string requestId,params object[] arguments){Debug.Assert(requestId!=null);Debug.Assert(requestId!="");Debug.Assert(this.requests.ContainsKey(requestId));object[] result=null;if(this.CanAcceptRequest()){Request request=this.requests[requestId];result=request.Execute(arguments);}return result;}/// <summary>
/// execute la requete de connect
/// </summary>
/// <param name="arguments">arguments de la requête</param>
/// <returns></returns>
public virtual object[] Connect(params object[] arguments){Debug.Assert(this.connectRequest!=null);object[] connectionInformation=this.connectRequest.Execute(arguments);return connectionInformation;}/// <summary>
/// execute la requete de disconnect
/// </summary>
/// <param name="arguments">argument de la requête</param>
/// <returns></returns>
public virtual object[] Disconnect(params object[] arguments){Debug.Assert(this.connectRequest!=null);object[] result=null;result=this.disconnectRequest.Execute(arguments);return result;}/// <summary>
/// execute la requete d'abort
/// </summary>
/// <param name="arguments">argument de la requête</param>
public virtual void Abort(params object[] arguments){Debug.Assert(this.connectRequest!=null);this.abortRequest.Execute(arguments);}public virtual void NotifyParentConnectionClosed(){Debug.Assert(this.subProtocol!=null);this.subProtocol.NotifyParentConnectionClosed();}public PhysicalProtocol GetLastSubProtocol(){Protocol p=this;
while(p.subProtocol!=null){p=p.subProtocol;}return (PhysicalProtocol)p;}public virtual object[] SendData(Request request,params object[] arguments){Debug.Assert(this.subProtocol!=null);object[] response=null;object[] connectionInformation=null;//Encode the request.
// Encodes the request, wraps it once per level on the way down, sends it through the physical
// protocol, then unwraps it once per level on the way up. If the request encodes to null, nothing
// is sent and the request decodes a null response itself. Connection information is read from a
// level only once that level has been reached, so it only applies to encapsulations after it. Each
// level's EncapsulateFrame is called through its parent, so for a chain A→B→C, B and then C wrap
// the frame, C and then B unwrap the reply, and A, whose ParentProtocol is null, only decodes it.
// A null reply from sending or from the physical unwrapping skips decoding and returns null.
byte[] requestToSend=request.EncodeInNativeFormat(arguments);if(requestToSend==null){response=request.DecodeFromNativeFormat(null);}else{Protocol lastProtocol=this;while(lastProtocol.subProtocol!=null){requestToSend=lastProtocol.subProtocol.EncapsulateFrame(connectionInformation,requestToSend);lastProtocol=lastProtocol.subProtocol;if(lastProtocol is PhysicalProtocol){connectionInformation=((PhysicalProtocol)lastProtocol).GetUserConnectionInfoAsObjects();}}PhysicalProtocol physicalProtocol=(PhysicalProtocol)lastProtocol;bool errorOccured=false;byte[] decapsulatedResponse=physicalProtocol.SendEncapsulatedRequest(requestToSend);if(decapsulatedResponse!=null){decapsulatedResponse=lastProtocol.DecapsulateFrame(decapsulatedResponse);}if(decapsulatedResponse==null){errorOccured=true;}if(!errorOccured){lastProtocol=lastProtocol.parentProtocol;if(lastProtocol!=null){while(lastProtocol.ParentProtocol!=null){decapsulatedResponse=lastProtocol.DecapsulateFrame(decapsulatedResponse);lastProtocol=lastProtocol.ParentProtocol;}}response=request.DecodeFromNativeFormat(decapsulatedResponse);}}return response;}/// <summary>
/// enregistre une requête du protocole
/// </summary>
/// <param name="request">requete à register</param>
protected virtual void RegisterRequest(Request request){Debug.Assert(!this.requests.ContainsKey(request.Id));this.requests.Add(request.Id,request);}/// <summary>
/// Gets the data to be saved in order to retrieve the protocol in its current state
/// </summary>
/// <returns></returns>
public abstract string GetDataToSave();/// <summary>
/// Load the protocol using the data saved with GetDataToSave()
/// </summary>
/// <param name="dataToLoad"></param>
public abstract void LoadSavedData(string dataToLoad);/// <summary>
/// Test wether the protocol can accept a new request.
/// </summary>
/// <returns></returns>
protected abstract bool CanAcceptRequest();/// <summary>
/// Remove the last encapsulation of the specified frame
/// </summary>
/// <param name="frameToDecapsulate"></param>
/// <returns></returns>
protected abstract byte[] DecapsulateFrame(byte[] frameToDecapsulate);/// <summary>
/// Encapsulate the specified frame
/// </summary>
/// <param name="connectionInfo"></param>
/// <param name="frameToEncapsulate"></param>
/// <returns></returns>
protected abstract byte[] EncapsulateFrame(object[] connectionInfo,byte[] frameToEncapsulate);}internal class ProtocolsChainModel {private List<string> internalChain;public string PhysicalProtocol {get{Debug.Assert((this.internalChain.Count>0));return this.internalChain[this.internalChain.Count-1];}}public string TopProtocol {get{Debug.Assert((this.internalChain.Count>0));return this.internalChain[0];}}public ProtocolsChainModel(IEnumerable<string> protocolsName){this.internalChain=new List<string>();foreach (string name in protocolsName){this.internalChain.Add(name.ToLower());}}public void LinkProtocols(Dictionary<string,Protocol> protocolsToLink){foreach (Protocol protocol in protocolsToLink.Values){protocol.ParentProtocol=null;protocol.SubProtocol=null;}for (int i=0;i<this.internalChain.Count-1;i++){Debug.Assert(protocolsToLink.ContainsKey(this.internalChain[i]));Debug.Assert(protocolsToLink.ContainsKey(this.internalChain[i+1]));Protocol upperProtocol=protocolsToLink[this.internalChain[i]];Protocol lowerProtocol=protocolsToLink[this.internalChain[i+1]];upperProtocol.SubProtocol=lowerProtocol;lowerProtocol.ParentProtocol=upperProtocol;}}}public abstract class Request {/// <summary>
/// la requête appartient au Protocole owner
/// </summary>
protected Protocol requestOwner;/// <summary>
/// id de la requète
/// </summary>
private readonly string requestId;protected IKernel kernel;public string Id {get{return this.requestId;}}protected Request(string requestId,Protocol owner,IKernel kernel){this.requestOwner=owner;this.requestId=requestId;this.kernel=kernel;}
/// <summary>
/// execute la requete
/// </summary>
/// <param name="arguments">arguments de la requête</param>
/// <returns></returns>
public abstract object[] Execute(params object[] arguments);public abstract byte[] EncodeInNativeFormat(params object[] arguments);public abstract object[] DecodeFromNativeFormat(byte[] response);/// <summary>
/// appel SendData du Protocole owner;
/// </summary>
/// <param name="request"></param>
/// <param name="arguments"></param>
/// <returns></returns>
protected object[] SendData(Request request,object[] arguments){return this.requestOwner.SendData(request,arguments);}}public abstract class SimpleRequestForLogical:Request {protected SimpleRequestForLogical(string id,IKernel kernel,Protocol ownerProtocol):base(id,ownerProtocol,kernel){}public override object[] Execute(params object[] arguments){return this.requestOwner.SendData(this,arguments);}}public abstract class SimpleRequestForPhysical:Request {/// <summary>
/// decode la réponse contenu dans la chaine response
/// </summary>
/// <param name="response">string reponse</param>
/// <returns></returns>
public abstract object[] DecodePS3Format(string response);/// <summary>
/// converti les arguments arguments dans la chaine response
/// </summary>
/// <param name="arguments">tableau d'arguments a converit en string</param>
/// <returns></returns>
public abstract string EncodeInPS3Format(object[] arguments);protected SimpleRequestForPhysical(string id,IKernel kernel,Protocol protocolOwner):base(id,protocolOwner,kernel){}/// <summary>
/// execute la requete
/// </summary>
/// <param name="arguments"></param>
/// <returns></returns>
public override object[] Execute(params object[] arguments){return this.SendData(this,arguments);}}}
