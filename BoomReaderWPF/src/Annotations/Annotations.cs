using System;
// ReSharper disable InheritdocConsiderUsage

#pragma warning disable 1591

namespace BoomReaderWPF.Annotations
{
    /// <summary>
    /// Specifies assertion type. If the assertion method argument satisfies the condition,
    /// then the execution continues. Otherwise, execution is assumed to be halted.
    /// </summary>
    public enum AssertionConditionType
    {
        /// <summary>
        /// Marked parameter should be evaluated to true.
        /// </summary>
        IS_TRUE = 0,

        /// <summary>
        /// Marked parameter should be evaluated to false.
        /// </summary>
        IS_FALSE = 1,

        /// <summary>
        /// Marked parameter should be evaluated to null value.
        /// </summary>
        IS_NULL = 2,

        /// <summary>
        /// Marked parameter should be evaluated to not null value.
        /// </summary>
        IS_NOT_NULL = 3
    }

    /// <summary>
    /// Provides a value for the implicit use analysis. By default, entities considered to be used.
    /// </summary>
    [Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Default value, referenced by delegate or exported entities are considered to be used.
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,

        /// <summary>
        /// Only entity marked with attribute considered used.
        /// </summary>
        Access = 1,

        /// <summary>
        /// Indicates implicit assignment to a member.
        /// </summary>      
        Assign = 2,

        /// <summary>
        /// Indicates implicit instantiation of a type with fixed constructor signature 
        /// (for example, generic constructor constraint).
        /// </summary>
        InstantiatedWithFixedConstructorSignature = 4,

        /// <summary>
        /// Indicates implicit instantiation of a type.
        /// </summary>
        InstantiatedNoFixedConstructorSignature = 8
    }

    /// <summary>
    /// Specifies which parts of an implicitly used entity are considered used.
    /// </summary>
    [Flags]
    public enum ImplicitUseTargetFlags
    {
        /// <summary>
        /// Equals Itself, which is 1. A C# enum member may refer to a member declared after it.
        /// </summary>
        Default = Itself,
        /// <summary>
        /// Only the marked entity is considered used, not its members. Together with Members (2),
        /// WithMembers evaluates to 3.
        /// </summary>
        Itself = 1,

        /// <summary>
        /// Members of entity marked with attribute are considered used.
        /// </summary>
        Members = 2,

        /// <summary>
        /// Entity marked with attribute and all its members considered used.
        /// </summary>
        WithMembers = Itself | Members
    }

    /// <summary>
    /// Specifies how a collection is accessed.
    /// </summary>
    [Flags]
    public enum CollectionAccessType
    {
        /// <summary>
        /// No flags set. UpdatedContent below is 2 | 4 = 6, so it includes ModifyExistingContent.
        /// </summary>
        None = 0,

        /// <summary>
        /// Indicates that collection is accessed for read operations.
        /// </summary>
        Read = 1,

        /// <summary>
        /// Indicates that collection is accessed for modification, whether or not the collection itself is modified.
        /// </summary>
        ModifyExistingContent = 2,

        /// <summary>
        /// Indicates that collection is accessed for modification (covers ModifyExistingContent), and the collection itself is modified.
        /// </summary>
        UpdatedContent = ModifyExistingContent | 4
    }
}
