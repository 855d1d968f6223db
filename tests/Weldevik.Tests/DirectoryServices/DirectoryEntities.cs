/*
 * Declares the entities that the directory tests map to slapd entries. Each implements
 * IDirectoryEntity with a Path, and ties its class and members to schema names through
 * DirectoryClass and DirectoryProperty. Person covers the member kinds the mapping handles.
 * OddPerson and OddEntry name an attribute and a class the schema lacks, so submitting them raises
 * MappingException unless schema errors are ignored.
 */
using Weldevik.DirectoryServices.Linq;

namespace Weldevik.Tests.DirectoryServices;

/// <summary>
/// None is the zero value, so an entry without employeeType reads as None.
/// </summary>
public enum PersonKind { None, Staff, Guest }

/// <summary>An inetOrgPerson of the seed, with a member of each kind the mapping handles.</summary>
[DirectoryClass(Name = "inetOrgPerson")]
public class Person : IDirectoryEntity
{
    /// <summary>
    /// Path starts empty, and insert sets it to the full LDAP path of the new entry.
    /// </summary>
    public string Path { get; set; } = "";

    /// <summary>
    /// Mandatory members must hold a value before insert, or the submit throws with the member's
    /// name.
    /// </summary>
    [DirectoryProperty(Name = "cn", IsMandatory = true)]
    public string? Name { get; set; }

    [DirectoryProperty(Name = "sn", IsMandatory = true)]
    public string? Surname { get; set; }

    [DirectoryProperty(Name = "givenName")]
    public string? GivenName { get; set; }

    [DirectoryProperty(Name = "uid")]
    public string? Uid { get; set; }

    [DirectoryProperty(Name = "employeeNumber")]
    public int Number { get; set; }

    [DirectoryProperty(Name = "roomNumber")]
    public int? Room { get; set; }

    [DirectoryProperty(Name = "mail")]
    public string[]? Mail { get; set; }

    [DirectoryProperty(Name = "employeeType")]
    public PersonKind Kind { get; set; }

    [DirectoryProperty(Name = "businessCategory")]
    public bool Active { get; set; }

    /// <summary>
    /// The server sets createTimestamp, so the member is read but never sent on insert or update.
    /// </summary>
    [DirectoryProperty(Name = "createTimestamp", IsInsertable = false, IsUpdatable = false)]
    public DateTime Created { get; set; }

    /// <summary>
    /// A byte array carries a binary attribute, and a missing value reads as null.
    /// </summary>
    [DirectoryProperty(Name = "userPassword")]
    public byte[]? Secret { get; set; }

    /// <summary>
    /// A list maps a multi-valued attribute and keeps its values in order when read back.
    /// </summary>
    [DirectoryProperty(Name = "description")]
    public List<string>? Notes { get; set; }
}

/// <summary>An inetOrgPerson with a member the schema does not know.</summary>
[DirectoryClass(Name = "inetOrgPerson")]
public class OddPerson : Person
{
    [DirectoryProperty(Name = "noSuchAttribute")]
    public string? Odd { get; set; }
}

/// <summary>A class the schema does not know.</summary>
[DirectoryClass(Name = "noSuchClass")]
public class OddEntry : IDirectoryEntity
{
    public string Path { get; set; } = "";

    [DirectoryProperty(Name = "cn")]
    public string? Name { get; set; }
}

[DirectoryClass(Name = "organizationalUnit")]
public class Unit : IDirectoryEntity
{
    public string Path { get; set; } = "";

    [DirectoryProperty(Name = "ou")]
    public string? Name { get; set; }
}

/// <summary>A posixGroup: integer and collection members.</summary>
[DirectoryClass(Name = "posixGroup")]
public class Group : IDirectoryEntity
{
    public string Path { get; set; } = "";

    [DirectoryProperty(Name = "cn", IsMandatory = true)]
    public string? Name { get; set; }

    [DirectoryProperty(Name = "gidNumber")]
    public int GroupId { get; set; }

    /// <summary>
    /// ICollection lets a tracked group be changed in place with Add and Remove before
    /// SubmitChanges.
    /// </summary>
    [DirectoryProperty(Name = "memberUid")]
    public ICollection<string>? Members { get; set; }
}
