/*
 * Builds or refreshes a tree of groups from group descriptors. Valorize reuses a given group or
 * creates one, then pushes the descriptor on the shared context around Fill. Fill valorizes each
 * subgroup recursively with one nested valorizator and registers it both with the model and under
 * its parent group. It then links parameters already in the model by their full paths. Last, it
 * fills the group's own attributes through the base class.
 */
using System.Collections.Generic;

namespace ParametersManager.Valorizators
{
    using Descriptors.Groups;
    using Descriptors.DataTypes;
    using Descriptors.Parameters;
    using Valorizations.Groups;
    using Valorizations.Parameters;

    internal sealed class GroupValorizator : AttributeSetValorizator
    {
        #region constructors 
        public GroupValorizator(IValorizationContext myValorizationContext, Valorizator rootValorizator)
            : base(myValorizationContext, rootValorizator)
        {
        }

        #endregion
        #region implementation
        public Group Valorize(IGroupDescriptor groupDescriptor)
        {
            return this.Valorize(null, groupDescriptor);
        }

        /// <summary>
        /// Returns null for a null descriptor; otherwise returns the reused or new group once it
        /// has been filled.
        /// </summary>
        public Group Valorize(Group existingGroup, IGroupDescriptor groupDescriptor)
        {
            Group retVal = null;

            if (groupDescriptor != null)
            {
                if (existingGroup != null)
                {
                    retVal = existingGroup;
                }
                else
                {
                    // Only a new group gets the model as parent; a reused group keeps its own.
                    retVal = new Group(groupDescriptor.Id, groupDescriptor);
                    retVal.Parent = valorizationContext.Model;
                }
                // The push and pop bracket Fill, so after a normal return the context stack is
                // back at its earlier depth, even with nested subgroups.
                Context.PushGroup(groupDescriptor);
                Fill(retVal, groupDescriptor);
                Context.PopGroup();
            }

            return retVal;
        }

        private void Fill(Group group, IGroupDescriptor groupDescriptor)
        {
            IList<IGroupDescriptor> subGroupDescriptors = groupDescriptor.GetSubgroupDescriptors();
            // One nested valorizator serves every subgroup and shares this context.
            GroupValorizator groupValorizator = new GroupValorizator(Context, rootValorizator);
            IGroupDescriptor groupDesc;

            int nbSubGroups = subGroupDescriptors.Count;
            for (int i = 0; i < nbSubGroups; i++)
            {
                groupDesc = subGroupDescriptors[i];
                // Get Existing Group
                Group existingGroup = (Group)Context.Model.GetGroup(groupDesc.Id);
                Group valorizedGroup = groupValorizator.Valorize(existingGroup, groupDesc);

                // Each subgroup is registered with the model and also linked under this group.
                Context.Model.AddGroup(valorizedGroup);
                group.AddSubGroup(valorizedGroup);
            }

            IDictionary<string, string> parameterPaths = groupDescriptor.GetParameterFullPaths();
            foreach (var kvp in parameterPaths)
            {
                // Parameters are found by full path in the model, so configurations must be
                // valorized before groups; a path that is not found gives a null parameter.
                Parameter parameter = (Parameter)(Context.Model.GetChild(kvp.Value)); 
                // The key is passed to the group along with the parameter; the value is used only
                // as the lookup path.
                group.AddParameter(parameter, kvp.Key);
            }
            // The group's own attributes are filled last, after its subgroups and parameters.
            base.FillAttributes( groupDescriptor, group );
        }
        #endregion
    }
}
