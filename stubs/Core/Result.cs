// Stand-in for the Welririx framework: the result type every framework and business call returns.
using System;

namespace Welririx.Core
{
	public enum ResultSeverity { Success = 0, Information = 1, Warning = 2, Error = 3 }

	/// <summary>
	/// Outcome of a call: a severity, a code and a message. "No data found" is a successful result
	/// with a flag. Results combine with +: the worse severity wins, messages are joined and the
	/// no-data flag is kept.
	/// </summary>
	public class Result
	{
		public int Code { get; private set; }
		public ResultSeverity Severity { get; private set; }
		public string Message { get; private set; }
		public Exception Exception { get; private set; }
		public bool NoData { get; private set; }

		public Result(int code, ResultSeverity severity, string message)
		{
			Code = code;
			Severity = severity;
			Message = message ?? "";
		}

		public Result(int code, ResultSeverity severity, Exception ex)
			: this(code, severity, ex == null ? "" : ex.Message)
		{
			Exception = ex;
		}

		public static Result Success { get { return new Result(0, ResultSeverity.Success, ""); } }
		public static Result NoDataFound { get { return new Result(0, ResultSeverity.Success, "No data found") { NoData = true }; } }

		public static Result Fail(string message) { return new Result(100, ResultSeverity.Error, message); }

		public bool IsSuccess { get { return Severity < ResultSeverity.Error; } }
		public bool HasFailed { get { return !IsSuccess; } }
		public bool IsNoDataFound { get { return NoData; } }

		public static Result operator +(Result a, Result b)
		{
			if (a == null) return b;
			if (b == null) return a;
			Result worse = b.Severity > a.Severity ? b : a;
			string msg = a.Message.Length == 0 || a.NoData ? b.Message : (b.Message.Length == 0 || b.NoData ? a.Message : a.Message + "\n" + b.Message);
			return new Result(worse.Code, worse.Severity, msg) { NoData = a.NoData || b.NoData, Exception = a.Exception ?? b.Exception };
		}

		public static bool operator ==(Result a, Result b)
		{
			if (ReferenceEquals(a, b)) return true;
			if ((object)a == null || (object)b == null) return false;
			return a.Severity == b.Severity && a.Code == b.Code && a.NoData == b.NoData;
		}

		public static bool operator !=(Result a, Result b) { return !(a == b); }

		public override bool Equals(object obj) { return this == obj as Result; }
		public override int GetHashCode() { return Code ^ (int)Severity; }
		public override string ToString() { return Message; }
	}
}
