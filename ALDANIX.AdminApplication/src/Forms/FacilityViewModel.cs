/*
 * Gives facility view models a sort order by name, and an equality comparer based on Key for
 * hash-based collections and lookups.
 */
using System;
using System.Collections.Generic;

namespace ALDANIX.AdminApplication.Forms
{
    internal class FacilityViewModel : EntityBase, IComparable
    {
        public int CompareTo(object obj)
        {
            EntityBase entityObject = obj as EntityBase;

            if ((entityObject != null) && (entityObject.Name != null) && (this.Name != null))
            {
                return this.Name.CompareTo(entityObject.Name);
            }

            // A null argument, a non-entity, or a missing name on either side makes this instance
            // sort first.
            return -1;
        }
    }

    internal class EntityComparer : IEqualityComparer<FacilityViewModel>
    {
        public bool Equals(FacilityViewModel x, FacilityViewModel y)
        {
            // Two null arguments count as unequal, so null entries never match each other.
            return ((x != null) && (y != null) && (x.Key == y.Key));
        }

        public int GetHashCode(FacilityViewModel obj)
        {
            if ((obj != null) && (obj.Self.Key != null))
            {
                return obj.Self.Key.GetHashCode();
            }
            else if (obj != null)
            {
                // Without a key, this falls back to the object's own hash code.
                return obj.GetHashCode();
            }
            else
            {
                return 0;
            }
        }
    }
}
