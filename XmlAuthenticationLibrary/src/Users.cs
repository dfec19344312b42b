/*
 * Maps the users file for XmlSerializer: a Users root holds User elements, each keeping its
 * account fields as attributes and its earlier passwords as Record elements under PasswordHistory.
 */
using System;
using System.Xml.Serialization;

/// <summary>
/// Users.xml: one User element per account.
/// </summary>
[XmlRoot("Users")]
public class Users {

    [XmlElement("User")]
    public UsersUser[] User = new UsersUser[0];
}

public class UsersUser {

    [XmlAttribute] public string UserName;
    [XmlAttribute] public string FullName;
    /// <summary>Encrypted while the security options say so.</summary>
    [XmlAttribute] public string Password;
    [XmlAttribute] public bool Enabled;
    [XmlAttribute] public bool Locked;
    [XmlAttribute] public string Group;
    [XmlAttribute] public UsersUserLevel Level;
    /// <summary>UTC.</summary>
    [XmlAttribute] public DateTime LastPasswordChange;
    [XmlAttribute] public string LastLoginAttempt;

    /// <summary>
    /// Newest first, because SetUserPassword puts the replaced password at the front; entries are
    /// stored in the same form as Password.
    /// </summary>
    [XmlArray("PasswordHistory")]
    [XmlArrayItem("Record")]
    public UsersUserRecord[] PasswordHistory = new UsersUserRecord[0];
}

public class UsersUserRecord {

    [XmlAttribute] public string Password;
}
