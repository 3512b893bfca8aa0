/*
 * Declares callback types for progress and finish reports, each with a generic form, and for
 * errors.
 */
namespace DrateRio
{
    public delegate void ProgressDelegate(ProgressData data);
    public delegate void ProgressDelegate<T>(ProgressData<T> data);

    public delegate void FinishedDelegate(FinishData data);
    public delegate void FinishedDelegate<T>(FinishData<T> data);

    public delegate void ErrorDelegate(object err);
}
