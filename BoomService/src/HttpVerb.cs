/*
 * Lists the HTTP methods a RestClient request can be sent with.
 */
namespace BoomService
{
    public enum HttpVerb
    {
        GET,
        POST,
        PUT,
        DELETE
    }
}
