/*
 * Splits a change to a computer list into three groups by comparing the current definitions with
 * the requested ones. Requested definitions with valid identities, deduplicated by UniqID, are
 * compared with the current set by UniqID; the helper's third output becomes NewItems and its
 * second becomes SameItems. The helper's first output is then compared, using default equality
 * (name and source type), with the requested definitions whose identities are invalid, and the
 * first result of that step becomes OldItems. All of the work happens in the constructor.
 */
using System.Collections.Generic;
using System.Linq;
using UavrServer.lib;

namespace UAVR.ManagedObjectManagement.ComputerManagement
{
    public class ComputerCollectionReconfigurator
    {
        private IEnumerable<ComputerDefinition> xCurrentState;
        private IEnumerable<ComputerDefinition> xNewState;
        private IEnumerable<ComputerDefinition> xNew;
        private IEnumerable<ComputerDefinition> xSame;
        private IEnumerable<ComputerDefinition> xOld;

        public ComputerCollectionReconfigurator(IEnumerable<ComputerDefinition> currentState, IEnumerable<ComputerDefinition> newState)
        {
            xCurrentState = currentState;
            xNewState = newState;
            // validSet is lazy and is only evaluated when the helper reads it. newState is
            // therefore enumerated twice in total and must yield the same items each time.
            var validSet = newState.Where(computerDefinition => computerDefinition.ComputerIdentity.IsValid).Distinct(new ComputerDefinitionUniqEquality());
            var inValidSet = newState.Where(computerDefinition => !computerDefinition.ComputerIdentity.IsValid);
            IEnumerable<ComputerDefinition> newItems, sameItems, oldItems;
            IEnumerable<ComputerDefinition> preDeletion, preAdding, deletion;
            CollectionHelper.DetermineStringSetDifference(new HashSet<ComputerDefinition>(currentState), validSet, out preDeletion, out sameItems, out preAdding, new ComputerDefinitionUniqEquality());
            CollectionHelper.DetermineStringSetDifference(new HashSet<ComputerDefinition>(preDeletion), inValidSet, out deletion, out newItems, out oldItems);
            NewItems = preAdding;
            SameItems = sameItems;
            OldItems = deletion;
        }

        public IEnumerable<ComputerDefinition> NewItems
        {
            get { return xNew; }
            private set { xNew = value; }
        }

        public IEnumerable<ComputerDefinition> SameItems
        {
            get { return xSame; }
            private set { xSame = value; }
        }

        public IEnumerable<ComputerDefinition> OldItems
        {
            get { return xOld; }
            private set { xOld = value; }
        }
    }
}
