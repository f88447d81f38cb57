using System;

namespace ObroLor.Common.Protocol
{
    /// <summary>
    /// [진행율 보고] - 이벤트 상태 관리
    /// </summary>
    public class PacketProgressChangedEventArgs : EventArgs
    {
        public PacketProgressChangedEventArgs(int progressPercentage, object userState)
        {
            this.ProgressPercentage = progressPercentage;
            this.UserState = userState;
        }

        /// <summary>
        /// [진행율]
        /// </summary>
        public int ProgressPercentage { get; private set; }

        /// <summary>
        /// [사용자 개체]
        /// </summary>
        public object UserState { get; private set; }
    }
}
