/// <summary>
/// The outcome of a request to the game's server.
/// </summary>
public enum EServerResult
{
    OK,
    NO_CONNECTION,
    REFUSED,
    BAD_ANSWER,
}
