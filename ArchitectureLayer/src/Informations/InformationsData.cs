/*
 * Holds the informations manager's lookup tables and keeps the local subscriber map consistent.
 * Subscribers are filed first under a domain id and then under an information id. Subscribing
 * creates these levels as needed. The remove methods delete entries at four scopes: one pair, one
 * owner across all domains, a list of ids in one domain, or a whole domain. None of the methods
 * takes a lock.
 */
using System.Collections.Generic;
using ArchitectureLayer.Architecture;

namespace ArchitectureLayer.Informations
{
    /// <summary>
    /// One set of the informations manager's tables: informations by id, remote subscription
    /// counts of the public ones, and local subscribers by domain and information id.
    /// </summary>
    class InformationsData
    {
        public readonly Dictionary<string, Information> publicInformations = new Dictionary<string, Information>();
        public readonly Dictionary<string, Information> registeredInformations = new Dictionary<string, Information>();
        public readonly Dictionary<string, long> publicSubscriptions = new Dictionary<string, long>();
        /// <summary>
        /// Maps a domain id to an information id, and that to the subscribers of the pair.
        /// </summary>
        public readonly Dictionary<string, Dictionary<string, List<IInformationSubscriber>>> localSubscribers = new Dictionary<string, Dictionary<string, List<IInformationSubscriber>>>();

        public void Clear()
        {
            publicInformations.Clear();
            registeredInformations.Clear();
            publicSubscriptions.Clear();
            localSubscribers.Clear();
        }

        /// <summary>
        /// Creates the domain and information levels on first use. A subscriber already listed for
        /// the pair is not added again, so it appears at most once per pair.
        /// </summary>
        public void SubscribeToDomainInformationChange(string domainId, string infoId, IInformationSubscriber subscriber)
        {
            if (!localSubscribers.ContainsKey(domainId))
            {
                localSubscribers.Add(domainId, new Dictionary<string, List<IInformationSubscriber>>());
            }
            Dictionary<string, List<IInformationSubscriber>> domainSubscribers = localSubscribers[domainId];
            if (!domainSubscribers.ContainsKey(infoId))
            {
                domainSubscribers.Add(infoId, new List<IInformationSubscriber>());
            }
            if (!domainSubscribers[infoId].Contains(subscriber))
            {
                domainSubscribers[infoId].Add(subscriber);
            }
        }

        /// <summary>
        /// Does nothing for an unknown domain, id or subscriber. Lists and domain tables that
        /// become empty stay in place.
        /// </summary>
        public void UnsubscribeFromDomainInformationChange(string domainId, string infoId, IInformationSubscriber subscriber)
        {
            if (localSubscribers.ContainsKey(domainId) && localSubscribers[domainId].ContainsKey(infoId))
            {
                localSubscribers[domainId][infoId].Remove(subscriber);
            }
        }

        /// <summary>
        /// Removes every subscriber whose owner is the given element, in every domain.
        /// </summary>
        public void UnsubscribeInformationChanges(IArchitectureElement owner)
        {
            foreach (Dictionary<string, List<IInformationSubscriber>> domainSubscribers in localSubscribers.Values)
            {
                foreach (List<IInformationSubscriber> subscribers in domainSubscribers.Values)
                {
                    // The owner is compared by reference, and lists left empty are kept.
                    subscribers.RemoveAll(subscriber => subscriber.Owner == owner);
                }
            }
        }

        /// <summary>
        /// Drops each listed id together with all its subscribers, and skips ids that are not
        /// present. Once the domain exists, a null list throws.
        /// </summary>
        public void RemoveInformationsFromSubscribers(string domainId, List<string> removedInformations)
        {
            if (localSubscribers.ContainsKey(domainId))
            {
                foreach (string infoId in removedInformations)
                {
                    localSubscribers[domainId].Remove(infoId);
                }
            }
        }

        /// <summary>
        /// Does nothing when the domain has no subscribers.
        /// </summary>
        public void RemoveInformationsBelongingToDomainFromSubscribers(string domainId)
        {
            localSubscribers.Remove(domainId);
        }
    }
}
