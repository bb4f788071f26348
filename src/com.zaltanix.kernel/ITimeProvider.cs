namespace Zaltanix.Kernel
{
    public interface ITimeProvider
    {
        // Seconds, with their fraction.
        double GetTime();
    }
}
