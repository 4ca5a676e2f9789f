/*
 * Carries either a value or a failure category plus messages, so services can report outcomes
 * without throwing. The private constructor leaves Success and Failure as the only ways to build
 * one.
 */
namespace MyApi.Shared
{
    public class ServiceResult<T>
    {
        public bool Succeeded { get; }
        public T? Value { get; }
        public ServiceErrorType ErrorType { get; }
        public IReadOnlyList<string> Errors { get; }

        private ServiceResult(bool succeeded, T? value, ServiceErrorType errorType, IReadOnlyList<string> errors)
        {
            Succeeded = succeeded;
            Value = value;
            ErrorType = errorType;
            Errors = errors;
        }

        public static ServiceResult<T> Success(T value)
            => new(true, value, ServiceErrorType.None, Array.Empty<string>());

        /// <summary>
        /// On failure Value is default(T). A call with no messages, as the services make for
        /// Forbidden, leaves Errors as an empty array.
        /// </summary>
        public static ServiceResult<T> Failure(ServiceErrorType errorType, params string[] errors)
            => new(false, default, errorType, errors);
    }
}
