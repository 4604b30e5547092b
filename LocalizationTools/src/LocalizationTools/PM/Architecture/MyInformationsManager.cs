/*
 * Implements IInformationsManager with fixed answers: registering, unregistering and allowing
 * notifications do nothing, lookups return an empty string, and subscribing reports success.
 * Listing, unsubscribing and the DTM id query throw NotSupportedException.
 */
using System;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Informations;

namespace LocalizationTools.PM.Architecture
{
    class MyInformationsManager : IInformationsManager
    {
        #region IInformationsManager Members

        public void AllowNotifications(bool allow)
        {
        }

        public string GetDomainInformation(string domainId, string infoId)
        {
            // Any domain id and info id give the empty string rather than an error, since nothing
            // registered is kept.
            return "";
        }

        public string GetDomainInformationList(string domainId)
        {
            throw new NotSupportedException();
        }

        public void RegisterInformation(Information informationToRegister)
        {
        }

        public bool SubscribeToDomainInformationChange(string domainId, string infoId, IInformationSubscriber subscriber)
        {
            // Returns true without keeping the subscriber, so this class never calls it back with
            // a change.
            return true;
        }

        public void UnregisterInformation(string infoId)
        {
        }

        public void UnregisterInformations(IArchitectureElement owner)
        {
        }

        public bool UnsubscribeFromDomainInformationChange(string domainId, string infoId, IInformationSubscriber subscriber)
        {
            // Unlike subscribing, removing a subscription throws, so callers cannot pair the two
            // calls here.
            throw new NotSupportedException();
        }

        public void UnsubscribeInformationChanges(IArchitectureElement owner)
        {
            throw new NotSupportedException();
        }

        public string GetDtmId()
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
