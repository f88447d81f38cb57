/*
 * Declares an exception type that adds no members of its own; its three constructors only pass an
 * optional message and inner exception to System.Exception.
 */
namespace ObroLor.Net.Schedule
{
	using System;
	using System.Reactive;
	using System.Reactive.Linq;
	using System.Reactive.Subjects;
	using System.Reactive.Disposables;
	using System.Security.Principal;
	using System.Xml.Serialization;

	public class CommonScheduleException : Exception
	{
		public CommonScheduleException() : base() { }
		public CommonScheduleException(string message) : base(message) { }
		public CommonScheduleException(string message, Exception inner) : base(message, inner) { }
	}
}
