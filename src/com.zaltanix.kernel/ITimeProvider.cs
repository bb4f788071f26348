namespace Zaltanix.Kernel
{
    public interface ITimeProvider
    {
        /// <summary>The current time in seconds, with their fraction.</summary>
        double GetTime();
    }
}
