/*
 * Values group the states in bands of ten: before running, running, ended.
 */
namespace Weldevik.Threading;

public enum BackgroundTaskStatus
{
    New = 0,
    Pending = 1,

    Running = 10,
    Pausing = 11,

    Finished = 20,
    Canceled = 21,
    Faulted = 22
}
