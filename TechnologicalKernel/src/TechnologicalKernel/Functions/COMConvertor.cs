/*
 * Adapts UI-side messaging calls onto a DTM messaging object and converts the traffic in both
 * directions. Outgoing requests are wrapped as UiComRequestMessage, and returned responses and
 * events arrive as serialized byte data that is rebuilt as UiComResponseMessage and deserialized.
 * The constructor registers this instance as the DTM's UI callback. When the DTM also implements
 * INoComUIMessaging, it registers as the no-COM callback too, and this choice sets IsMultiProc.
 * Async completions are matched through callBackDico: BeginSendMessages stores the caller's
 * delegate under the async state string, and DtmAsynchronousResponseOccured looks it up, invokes
 * it and removes it.
 */
using System;
using System.Collections.Generic;
using KernelInterfaces.Techno;

using System.Diagnostics;
using IDTMUIMessaging;
using UIMessagesLibrary.UISpecificMessages;

namespace TechnologicalKernel.Functions
{
    /// <summary>
    /// The convertor layer between ITechnomessagings and IDtmUiMessagings interfaces.
    /// </summary>
    class COMConvertor : IAKUIMessaging, IDtmUICallbackMessaging,INoComUIMessaging, INoComUICallBackMessaging, IDisposable
    {
        private readonly IDtmUiMessaging dtm;
        /// <summary>
        /// Stays null in multiprocess mode, and the no-COM members dereference it, so they only
        /// work when the DTM implements INoComUIMessaging.
        /// </summary>
        private readonly INoComUIMessaging noComdtm;

        public bool IsMultiProc
        {
           get; set;
        }

        public string Id
        {
            get; private set;
        }

        /// <summary>
        /// Maps an async state string to the completion delegate given to BeginSendMessages; an
        /// entry lives until its response arrives and the delegate runs.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<string, System.Delegate> callBackDico;


        public COMConvertor(IDtmUiMessaging dtm)
        {
            Debug.Assert(dtm != null, "Error, DTM instance is null in ComConvertor");
            this.dtm = dtm;
            Id = System.Guid.NewGuid().ToString("D");

            // The interface check alone decides the mode: a DTM with the no-COM interface is
            // treated as in-process, any other as multiprocess.
            if (dtm is INoComUIMessaging)
            {
                noComdtm = dtm as INoComUIMessaging;
                noComdtm.RegisterNoComUICallbackMessaging(this);
                IsMultiProc = false;
                Debug.WriteLine("Detection, DTM mode is MonoProcess");
            }
            else
            {
                IsMultiProc = true;
                Debug.WriteLine("Detection, DTM mode is MultiProcess, panel with MultiProc attribute value to false are forbidden");
            }

            // Done in both modes; Dispose undoes this registration and the no-COM one.
            dtm.RegisterUICallbackMessaging(this);
            
            callBackDico = new System.Collections.Generic.Dictionary<string, System.Delegate>();
        }
        /// <summary>
        /// Registers this convertor rather than the passed instance, so callbacks keep flowing
        /// through the conversion in this class.
        /// </summary>
        public void RegisterNoComUICallbackMessaging(KernelInterfaces.Techno.INoComUICallBackMessaging noComUICallBackMessaging)
        {
            noComdtm.RegisterNoComUICallbackMessaging(this);
        }
        public void UnregisterNoComUICallbackMessaging(KernelInterfaces.Techno.INoComUICallBackMessaging noComUICallBackMessaging)
        {
            noComdtm.UnregisterNoComUICallbackMessaging(this);
        }


        public System.IAsyncResult BeginSendMessages(
                UiRequestMessage[] requests,
                Delegate callbackSendComplete,
                object asyncState)
        {
            bool runCallback = false;
            Debug.Assert(requests != null);
            UiComRequestMessage[] comRequests = new UiComRequestMessage[requests.Length];

            // asyncState is cast to string, so a non-string state throws InvalidCastException. If
            // the key already exists, the first delegate is kept: two calls with state "A" leave
            // only the first callback stored.
            if (callbackSendComplete != null)
            {
                runCallback = true;
                if (asyncState == null)
                {
                    asyncState = Guid.NewGuid().ToString();
                }

                if (!callBackDico.ContainsKey((string)asyncState))
                {
                    callBackDico.Add((string)asyncState, callbackSendComplete);
                }
            }

            for (UInt16 i = 0; i < requests.Length; i++)
            {
                comRequests[i] = new UiComRequestMessage(requests[i]);
            }

            // No delegate goes to the DTM. The runCallback flag and asyncState let it report
            // completion through DtmAsynchronousResponseOccured, where the state comes back as
            // AsyncResponseId.
            IAsyncResult asynchResult = dtm.BeginSendMessages(comRequests, null, runCallback, asyncState);

            return (asynchResult);
        }

        public void CancelSendMessages(System.IAsyncResult asyncResult)
        {
            throw new NotSupportedException();
        }

        public UiResponseMessage[] EndSendMessages(System.IAsyncResult asyncResult)
        {
            UiResponseMessage[] retResponse;
            IUIComMessage[] dtmResponse = null;

            // Each response's serialized data must be a byte array, and Deserialize must yield a
            // UiResponseMessage, or the casts below throw.
            dtm.EndSendMessages(asyncResult, out dtmResponse);
            retResponse = new UiResponseMessage[dtmResponse.Length];
            for (UInt16 reponseId = 0; reponseId < retResponse.Length; reponseId++)
            {
                object ser = dtmResponse[reponseId].GetSerialisedData();
                UiComResponseMessage res = (UiComResponseMessage)Activator.CreateInstance(typeof(UiComResponseMessage), (byte[])ser);
                retResponse[reponseId] = (UiResponseMessage)(res.Deserialize());

            }
            return (retResponse);
        }

        public System.IAsyncResult BeginSendNoComMessages(
                KernelInterfaces.Techno.UiRequestMessage[] requests)
        {
            Debug.Assert(noComdtm != null, "Forbidden to load panel without presenters in MultiProc mode");
            return noComdtm.BeginSendNoComMessages(requests);

        }

        public UiResponseMessage[] EndSendNoComMessages(
                System.IAsyncResult asyncResult)
        {
            Debug.Assert(noComdtm != null, "Forbidden to load panel without presenters in MultiProc mode");
            return noComdtm.EndSendNoComMessages(asyncResult);
        }

        #region  CALLBACK FORMATED THEN PASSED TO THE UI APPS .

        public event DtmEventOccuredEventHandler DtmSpecificEventOccured;


        /// <summary>
        /// Events are decoded the same way as responses; with no subscriber they are only logged
        /// and dropped.
        /// </summary>
        public void DtmEventOccured(IDTMUIMessaging.IUIComMessage[] eventComMessages)
        {
            KernelInterfaces.Techno.UiEventMessage[] retEventMessage;

            retEventMessage = new UiEventMessage[eventComMessages.Length];

            for (UInt16 eventId = 0; eventId < retEventMessage.Length; eventId++)
            {
                object ser = eventComMessages[eventId].GetSerialisedData();
                UiComResponseMessage res = (UiComResponseMessage)Activator.CreateInstance(typeof(UiComResponseMessage), (byte[])ser);
                retEventMessage[eventId] = (UiEventMessage)(res.Deserialize());
            }

            if (DtmSpecificEventOccured != null)
            {
                DtmSpecificEventOccured(retEventMessage);
            }
            else
            {
                Debug.WriteLine("SHG::DtmSpecificEventOccured is NULL Instance=" + Id);
            }
        }

        public void DtmAsynchronousResponseOccured(IDTMUIMessaging.IUIComMessage eventComMessages)
        {
            object ser = eventComMessages.GetSerialisedData();
            UiComResponseMessage res = (UiComResponseMessage)Activator.CreateInstance(typeof(UiComResponseMessage), (byte[])ser);
            UiEventMessage retEventMessage = (UiEventMessage)(res.Deserialize());

            // Only the exact UIDtmAsyncResponseEvent type is handled; subclasses and other events
            // are ignored.
            if (retEventMessage.GetType() == typeof(UIDtmAsyncResponseEvent))
            {
                UIDtmAsyncResponseEvent evArgs = (retEventMessage as UIDtmAsyncResponseEvent);

                object[] to = new object[] { evArgs.Responses };
                try
                {
                    // The delegate receives one argument, the responses array. It is removed only
                    // after a successful call, so if it throws, the entry stays and the error is
                    // rethrown wrapped.
                    if (callBackDico.ContainsKey(evArgs.AsyncResponseId))
                    {
                        Delegate result = callBackDico[evArgs.AsyncResponseId];
                        if (result != null)
                        {
                            result.DynamicInvoke(to);
                            callBackDico.Remove(evArgs.AsyncResponseId);
                        }
                    }

                }
                catch (Exception ex)
                {
                    throw new Exception("DtmAsynchronousResponseOccured.Execute failed", ex);
                }
            }

        }

        /// <summary>
        /// Unregisters the no-COM callback only when the DTM supported it, which mirrors the
        /// constructor.
        /// </summary>
        public void Dispose()
        {
            if (dtm != null)
                dtm.UnRegisterUICallbackMessaging(this);

            if (noComdtm != null)
                noComdtm.UnregisterNoComUICallbackMessaging(this);
        }

        #endregion


        /// <summary>
        /// No-COM events are already typed, so they pass through without deserialization; a null
        /// array or a missing subscriber is ignored silently.
        /// </summary>
        public void DtmNoComEventOccured(UiEventMessage[] eventMessages)
        {
            if (eventMessages != null)
            {
                if (DtmSpecificEventOccured != null)
                {
                    DtmSpecificEventOccured(eventMessages);
                }
            }
        }
    }
}
