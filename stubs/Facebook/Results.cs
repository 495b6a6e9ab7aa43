// Stand-in for the Facebook SDK's result types: the interfaces the game reads and one class behind them.
using System.Collections.Generic;
using System.Text.Json;

namespace Facebook.Unity
{
    public interface IResult
    {
        string RawResult { get; }
        string Error { get; }
        bool Cancelled { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IGraphResult : IResult
    {
    }

    public interface IAppLinkResult : IResult
    {
        string Url { get; }
    }

    // RawResult is the JSON text of ResultDictionary.
    internal class Result : ILoginResult, IGraphResult, IAppLinkResult
    {
        public string RawResult { get; }
        public string Error { get; internal set; }
        public bool Cancelled { get; internal set; }
        public IDictionary<string, object> ResultDictionary { get; }
        public AccessToken AccessToken { get; internal set; }
        public string Url { get; internal set; }

        internal Result(Dictionary<string, object> dictionary)
        {
            ResultDictionary = dictionary;
            RawResult = JsonSerializer.Serialize(dictionary);
        }
    }
}
