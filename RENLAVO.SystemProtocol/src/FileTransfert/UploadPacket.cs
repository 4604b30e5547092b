using System;
using RENLAVO.SystemProtocol.Requests;
using ArchitectureLayer.Architecture;

namespace RENLAVO.SystemProtocol.Requests.FileTransfert
{
#region ETAT DE LA CONNEXION
/// <summary>
/// Only declared here; nothing in this file reads the open, closed or unset state.
/// </summary>
internal enum SocketState
{
    Open,
    Close,
    None
}
#endregion

/// <summary>
/// Reads one slice of a file: the request carries a 16-bit offset and byte count, and the response
/// carries a last-packet flag and the bytes read.
/// </summary>
internal class UploadPacket : FileRequest
{
	#region ATTRIBUTS STATIQUES
	//identifiants
	public const byte FILETRANSFERT_SUBCODE = 4;
	
	//longueurs trames
    private const int MINIMUM_RESPONSE_LENGTH = 14; 
    /// <summary>
    /// Five arguments: sub code, file name, client id, offset and number of bytes to read.
    /// </summary>
    private const int MINIMUM_ARGUMENTS_LENGTH = 5; 
    public const string REQUEST_ID = "UploadPacket";
	#endregion

	#region CONSTRUCTEURS
    /// <summary>
    /// Initializes the constructor to upload packets
    /// </summary>
    /// <param name="kernel">the kernel</param>
    /// <param name="ownerProtocol">the protocol class</param>
    public UploadPacket(IKernel kernel, SystemProtocol ownerProtocol)
		            : base(REQUEST_ID, kernel, ownerProtocol, FILETRANSFERT_SUBCODE, MINIMUM_ARGUMENTS_LENGTH,MINIMUM_RESPONSE_LENGTH)
    {
    }
	#endregion
	
	#region MODIFICATION DES DONNEES
	/// <summary>
	/// Gets an encoded data to be sent to the IOC
	/// </summary>
	/// <returns>Encoded data</returns>
	/// <param name="arguments">Arguments, in order: file transfer sub code, file name, client id, offset, number of bytes to read</param>
	protected override FileRequestData GetEncodedData(Object[] arguments)
    {
        //parsed arguments
        byte filetransfetSubCode     = (byte) arguments[0];
        String fileName              = (String) arguments[1];
        // The socket id is looked up from the file name, so a socket must already be open for that
        // file before a packet is asked for.
        byte socketId                = systemProtocol.socketIdManagement.GetOpenedSocket(fileName);
        byte clientId                = (byte)arguments[2];

        // Offset and count are unboxed as ushort, so callers must pass ushort values; a boxed int
        // throws InvalidCastException.
        ushort offset16 = (ushort)arguments[3];
        byte[] offset = From16ToBytes(offset16);
        ushort numberOfBytesToRead16 = (ushort) arguments[4];

        byte[] numberOfBytesToRead = From16ToBytes(numberOfBytesToRead16);
		
		//creating request
        FileRequestData encodedData = new FileRequestData(filetransfetSubCode,systemProtocol.currentAddress,socketId,clientId);

        //add DATA
        encodedData.SetData(new byte[] { offset[0], offset[1],  numberOfBytesToRead[0], numberOfBytesToRead[1] });
        

        return encodedData; 
    }

    /// <summary>
    /// Decode the response
    /// </summary>
    /// <param name="response">Byte response to decode</param>
    protected override FileResponseData GetDecodedData(Byte[] response)
    {
		//initialize Structure
        FileResponseData decodedResponse;
        // Bytes 12 and 13 hold the payload length; the fixed 14-byte header plus that length must
        // equal the frame size.
        ushort length = FromByteTo16(response[12], response[13]);
        int reponseFrameLength = MINIMUM_RESPONSE_LENGTH + length;

        // Any size mismatch, short or long, is reported as an unexpected service response rather
        // than decoded partly.
        if (response.Length != reponseFrameLength)
        {
            decodedResponse = new FileResponseData(false);
            //decode unexpected sub code for frame length
            decodedResponse.SetData(new Object[] {UNEXPECTED_SERVICE_RESPONSE});
        }
        else
        {

            ushort flags = FromByteTo16(response[10],response[11]);
            // Any nonzero value in the flags word marks the last packet.
            bool isLastPacket = (flags != 0);

            decodedResponse = new FileResponseData(true);
			byte[] payload = new byte[length];
            // Payload starts right after the 14-byte header; for length 3 it is response[14..16].
            for (int i = 0, j = 14; i < length; i++,j++)
            {
                payload[i] = response[j];
            }
            decodedResponse.SetData(new Object[] { isLastPacket, payload});
        }
        return decodedResponse;
    }
	
	#endregion

	#region METHODES STATIQUES
	
	#endregion
}
}
