// Stand-in for the Unity.Jobs package: a job scheduled or run here executes at once on the calling thread.
namespace Unity.Jobs
{
    public interface IJob
    {
        void Execute();
    }

    // The job has already finished when its handle exists, so Complete has nothing to wait for.
    public struct JobHandle
    {
        public bool IsCompleted { get { return true; } }

        public void Complete()
        {
        }
    }

    public static class IJobExtensions
    {
        // Runs the job now; the copy shares the job's native containers, so its results are visible to the caller.
        public static JobHandle Schedule<T>(this T jobData, JobHandle dependsOn = default(JobHandle)) where T : struct, IJob
        {
            dependsOn.Complete();
            jobData.Execute();
            return new JobHandle();
        }

        public static void Run<T>(this T jobData) where T : struct, IJob
        {
            jobData.Execute();
        }
    }
}
