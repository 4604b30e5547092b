using System;
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;

namespace RENLAVO.SystemProtocol.Requests.Connection
{
   /// <summary>
    /// Implémente la requete de connexion pour l'protocole IOC.
    /// </summary>
    internal class IOCConnectionWrapper:Request
    {
        #region ATTRIBUTS STATIQUES
        /// <summary>
        /// Demande de connexion
        /// </summary>
        private const String CONNECT_REQ = "ConnectRequest";
		/// <summary>
		/// Also the timeout passed to OnConnected on success.
		/// </summary>
		public const int CONNECTION_TIMEOUT = 20000;
        #endregion

        #region ATTRIBUTS
		/// <summary>
		/// Typed reference to the owner, kept for calls Request does not expose.
		/// </summary>
		private SystemProtocol systemProtocol;
        #endregion

        #region CONSTRUCTEURS
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="owner">La classe du protocole</param>
		/// <param name="kernel">the kernel</param>
        public IOCConnectionWrapper(SystemProtocol owner,IKernel kernel)
            : base(CONNECT_REQ, owner,kernel)
        {
			systemProtocol = owner;
        }
        #endregion

        #region METHODES DE LA CLASSE DE BASE REDEFINIES

        /// <summary>
        /// Execute la requete de connexion.
        /// </summary>
        /// <param name="arguments"> Une liste d'arguments pouvant inclure
        ///                          1 :Owner
        ///                              Le nouveau propriétaire du port série liée à l'application cible.
        ///                              Un objet de classe SerailPort  
        ///                          2 : Comportement du protocole en cas de time out (facultatif)
        ///                              
        /// </param>
        /// <returns> Un tableau comportant :
        ///                      1- Un boléen validant la requete.
        ///                      2- L'addresse récupérée
        /// </returns>
        public override System.Object[] Execute(params System.Object[] arguments)
        {
			//if we can connect trym ..
			Boolean canConnect = systemProtocol.CanConnect();
			// Holds the last attempt's result; failures carry an error text or 0 in element 1.
			Object[] connectionResult = null;
			
			if(canConnect)
            {
               //The owner of the SerialPort, then Execute the request
				    int commandTimeout = 0;
				    // Up to four attempts, because the count is checked with <= 3 after
				    // incrementing.
				    Boolean sucess =false;
				    int attempts=0;
				    // Flushing first drops stale frames that GetAddressResponse could take as the
				    // reply.
				    bool requestSent = false;
					
					//ask the kernel tell it to release all pending packets
					FlushPendingResponse();
					
                    //build th request
                    SendGetAddress req = new SendGetAddress(systemProtocol,kernel);
					GetAddressResponse responseProtocol = new GetAddressResponse(kernel,systemProtocol);
                    /*	send it */
					do
					{
						// commandTimeout restarts at zero so each attempt gets its full wait.
						commandTimeout = 0;
						attempts++;
						connectionResult =req.Execute(arguments);
						// Must be called right after Execute, since it clears the flag.
						requestSent=req.RequestSent();
						if (requestSent)
						{
							//wait for the connection response
                            while ((connectionResult == null || connectionResult.Length == 0) && commandTimeout <  50)
                            {
                                System.Threading.Thread.Sleep(10);
                                // Up to 50 polls of 10 ms, about 500 ms per attempt.
                                connectionResult = responseProtocol.Execute((Object[])null);
                                commandTimeout++;
							}
						
                        // Equals 50 only when polling ran out; a reply received on the last poll
                        // leaves it at 50 as well.
                        if (commandTimeout == 50)
                        {
                            //echec en temps d'attente
                            connectionResult = new Object[]
                            {
                                false,
                                "Error: Connection time out."
                            };
							// Failure is reported once, on the last attempt, so a retry keeps its claim.
							if (attempts > 3) systemProtocol.OnConnectionFailed();
                            
                        }
                        else
                        {
                            // A valid reply is exactly {true, address}; null or a wrong sub code
                            // falls through to retry.
                            if (connectionResult != null && connectionResult.Length == 2 && (Boolean)connectionResult[0])
                            {
                                //succes
                                //la reponse est bonne
                                //notifier le protocol par sa connexion
                                byte ownerAdd = (byte)connectionResult[1];
                                // The 0 and 20000 passed here are literals, not values from the
                                // reply.
                                systemProtocol.OnConnected(0, ownerAdd, CONNECTION_TIMEOUT);
                                sucess=true;
                            }
                            else
                            {
                                // Pause before the next attempt so the controller can settle.
                                System.Threading.Thread.Sleep(500);
                                //echec
                                connectionResult = new Object[]
                                {
                                    false,
                                    "Error: Connection time out."
                                };
                                // Reports a timeout message even though the failure was a bad
                                // reply.
                                if (attempts > 3) systemProtocol.OnConnectionFailed();
                            }
                        }
						}
						else
						{
							//no request connection might have changed while we were communicating. Connection is lost, return fail now
							connectionResult = new Object[]
                            {
                                false,
                                0
                            };
							// If the send never happened, the loop ends at once with no retry.
							systemProtocol.OnConnectionFailed();
						}
					}
					while(!sucess && attempts<=3 && requestSent);
            }
            else
            {
				// Already connected or not allowed to connect: reports success with the existing
				// address.
				byte currentAddress = systemProtocol.GetCurrentSystemAddress();
                // we cannor connect, return true but current connection address is necessary
                connectionResult = new Object[]
                {
                    true,
					currentAddress
                };
            }
            //retourner le resultat
            return connectionResult;
        }

        /// <summary>
        /// This wrapper only runs Execute; it has no frame of its own.
        /// </summary>
        public override Byte[] EncodeInNativeFormat(params Object[] arguments)
        {
            throw new System.NotSupportedException();
        }

        public override Object[] DecodeFromNativeFormat(Byte[] response)
        {
            throw new System.NotSupportedException();
        }
		/// <summary>
		/// Polls at least twice, then keeps going while frames still arrive, and stops at the first
		/// empty poll.
		/// </summary>
		private void FlushPendingResponse()
        {
            Polling polling = new Polling(kernel, systemProtocol);
            Object[] res = null;
            int i = 0;
            // No upper bound: a peer that keeps sending keeps this loop running.
            while (i < 2 || (res!=null && res.Length!=0) )
            {
                res = polling.Execute();
                i++;
            }
        }
        #endregion
    }
}
