/*
 * Holds a user name, password and ADSI authentication flags for binding to a directory. Unless
 * given, the flags default to Signing, Secure and Sealing.
 */
using System.DirectoryServices;

namespace Weldevik.DirectoryServices.Internal.Utils;

internal class Credential
{
    private readonly string _userName;
    private readonly string _password;
    private readonly AuthenticationTypes _authenticationTypes;

    public Credential(string userName, string password, AuthenticationTypes authenticationTypes = AuthenticationTypes.Signing | AuthenticationTypes.Secure | AuthenticationTypes.Sealing)
    {
        this._userName = userName;
        this._password = password;
        this._authenticationTypes = authenticationTypes;
    }

    public string UserName => _userName;
    public string Password => _password;
    public AuthenticationTypes AuthenticationTypes => _authenticationTypes;

    /// <summary>
    /// Only the user name is checked; a credential with a password but no user name counts as
    /// empty, and DirectoryHelper then binds without explicit credentials.
    /// </summary>
    public bool IsEmpty => String.IsNullOrEmpty(_userName);
}
