// Stand-in for the small types of Facebook.Unity (Facebook SDK for Unity): delegates, results, HttpMethod.
using System.Collections.Generic;

namespace Facebook.Unity
{
	/// <summary>
	/// Only POST exists here; the SDK's enum also has GET and DELETE.
	/// </summary>
	public enum HttpMethod { POST }

	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
		string RawResult { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}

	public interface ILoginResult : IResult { }

	public interface IGraphResult : IResult { }

	internal class Result : ILoginResult, IGraphResult
	{
		public string Error { get; set; }
		public bool Cancelled { get; set; }
		public string RawResult { get; set; }
		public IDictionary<string, object> ResultDictionary { get; set; } = new Dictionary<string, object>();
	}
}
