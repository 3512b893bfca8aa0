namespace DrateRio
{
    /// <summary>
    /// Handed to a FinishedDelegate when the work is done.
    /// </summary>
    public class FinishData
    {
    }

    /// <summary>
    /// Finish report with a typed payload.
    /// </summary>
    public class FinishData<T> : FinishData
    {
        public T Data { get; private set; }

        public FinishData(T data)
        {
            Data = data;
        }
    }
}
