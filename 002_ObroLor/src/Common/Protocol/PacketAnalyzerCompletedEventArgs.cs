/*
 * Carries the outcome of one asynchronous packet analysis to PacketAnalyzerCompleted handlers. It
 * holds the result object alongside the error, cancel flag and user state kept by
 * AsyncCompletedEventArgs.
 */
using System;
using System.ComponentModel;

namespace ObroLor.Common.Protocol
{
    /// <summary>
    /// [작업 완료 보고] - 이벤트 상태 관리
    /// </summary>
    public class PacketAnalyzerCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        private object result;

        public PacketAnalyzerCompletedEventArgs(object result, Exception error, bool cancelled, object userState) : base(error, cancelled, userState)
        {
            this.result = result;
        }

        /// <summary>
        /// [작업 결과]
        /// </summary>
        public object Result
        {
            get
            {
                // Throws a TargetInvocationException wrapping Error if one was stored, or an
                // InvalidOperationException if Cancelled is set, before any result is returned.
                base.RaiseExceptionIfNecessary();
                return this.result;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new object UserState 
        {
            get { return base.UserState; } 
        }
    }
}
