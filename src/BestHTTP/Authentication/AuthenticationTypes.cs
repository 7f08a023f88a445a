namespace BestHTTP.Authentication
{
    /// <summary>
    /// Kind of authentication a set of credentials is for. Unknown is what credentials made
    /// without a type get.
    /// </summary>
    public enum AuthenticationTypes
    {
        Unknown,
    }
}
