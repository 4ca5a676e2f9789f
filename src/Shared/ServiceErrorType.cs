namespace MyApi.Shared
{
    /// <summary>
    /// The kind of failure a ServiceResult carries; None goes with a success.
    /// </summary>
    public enum ServiceErrorType
    {
        None,
        Validation,
        Unauthorized,
        Forbidden,
        NotFound,
        Conflict,
        Internal
    }
}
