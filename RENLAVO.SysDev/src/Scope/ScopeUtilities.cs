/*
 * Turns a device service's raw reply into a two-element array of a bool success flag and a string
 * message. A reply whose first two items are a bool and a string is copied through. A reply whose
 * first item is not a bool is read as a failure, with that first item as its message. Any
 * exception while reading the reply becomes a failure with a formatted "configure scope failed"
 * message. A null or empty reply gives false with a null message.
 */
using System;
using System.Diagnostics;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Attributes;
using RENLAVO.SysDev.Scope.ScopeInterface;
using System.Xml.Serialization;
using RENLAVO.SysDev.Properties;

namespace RENLAVO.SysDev.Scope
{
    public static class ScopeUtilities
    {
        public static object[] ProcessResult(string serviceId, IDeviceBrick deviceBrick, object[] rawResult)
        {
            object[] result = null;
            
            string Message = null;
            bool bCompleteSucceeded = false;
            // With a null or empty rawResult this block is skipped, so the result is { false, null
            // }.
            if(rawResult != null && rawResult.Length > 0)
            {
               try
               {
                   // A one-element reply whose item is a bool throws IndexOutOfRangeException on
                   // rawResult[1]. A null first item throws on GetType. The catch below handles
                   // both cases.
                   if (typeof(bool) == rawResult[0].GetType() && typeof(string) == rawResult[1].GetType())
                   {
                       bCompleteSucceeded = (bool)rawResult[0];
                       Message = (string)rawResult[1];
                   }
                   else
                   {
                       bCompleteSucceeded = false;
                       // A non-string first item throws InvalidCastException here, which is also
                       // caught below.
                       Message = (string)rawResult[0];
                   }
               }
               catch (Exception ex)
               {
                   // The slot and device ids go into the message only when both the service id and
                   // the device are known.
                   if (null != serviceId && null != deviceBrick)
                   {
                       Debug.WriteLine(serviceId + ":CallServiceOnDeviceAndSubDevices Arguments Error, exception=" + ex.Message);
                       bCompleteSucceeded = false;
                       Message = String.Format(Resources.SCOPE_SYSTEM_CONFIGURE_SCOPE_FAILED, deviceBrick.SlotId, deviceBrick.DeviceId);
                   }
                   else
                   {
                       Debug.WriteLine("UnknwonService:CallServiceOnDeviceAndSubDevices Arguments Error, exception=" + ex.Message);
                       bCompleteSucceeded = false;
                       Message = String.Format(Resources.SCOPE_SYSTEM_CONFIGURE_SCOPE_FAILED, "Unknwon", "Unknown");
                   }
               }
            }
            result = new object[]{bCompleteSucceeded, Message};
            return result;
        }

    }
}
