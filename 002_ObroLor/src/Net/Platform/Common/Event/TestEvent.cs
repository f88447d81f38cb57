/*
 * Observable event carrying a process name, fixed after construction, and a path that stays
 * writable.
 */
namespace ObroLor.Net.Platform.Common.Event
{
    public class TestEvent : IObservableEvent
    {
        public string Process { get; private set; }
        public string Path { get; set; }

        public TestEvent(string process, string strPath)
        {
            Process = process;
            Path = strPath;
        }
    }
}
