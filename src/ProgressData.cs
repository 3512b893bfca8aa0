namespace DrateRio
{
    /// <summary>
    /// Handed to a ProgressDelegate: how far the work is (1 when a pass is done) and its layer.
    /// </summary>
    public class ProgressData
    {
        public float Progress { get; private set; }
        public int Layer { get; private set; }

        public ProgressData(float progress, int layer)
        {
            Progress = progress;
            Layer = layer;
        }
    }

    /// <summary>
    /// Progress with a typed payload.
    /// </summary>
    public class ProgressData<T> : ProgressData
    {
        public T Data { get; private set; }

        public ProgressData(float progress, int layer, T data) : base(progress, layer)
        {
            Data = data;
        }
    }
}
