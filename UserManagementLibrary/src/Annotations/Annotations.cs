/*
 * Two bit-flag enums whose Default members are combinations of their single-bit values.
 */
using System;

namespace UserManagementLibrary.Annotations
{
    [Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Default is 7, from Access (1), Assign (2) and InstantiatedWithFixedConstructorSignature
        /// (4).
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,

        Access = 1,

        Assign = 2,

        InstantiatedWithFixedConstructorSignature = 4,

        InstantiatedNoFixedConstructorSignature = 8
    }

    [Flags]
    public enum ImplicitUseTargetFlags
    {
        Default = Itself,

        Itself = 1,

        Members = 2,

        WithMembers = Itself | Members
    }
}
