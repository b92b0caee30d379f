namespace ArtNesting
{
    /// <summary>
    /// The argument of one bump-nest run on the nest worker: which way to push the parts, and
    /// whether to show the result.
    /// </summary>
    internal sealed class NestJob
    {
        private readonly NestDirection direction;
        private readonly bool showResult;

        public NestJob(NestDirection direction, bool showResult)
        {
            this.direction = direction;
            this.showResult = showResult;
        }

        public NestDirection Direction
        {
            get { return direction; }
        }

        public bool ShowResult
        {
            get { return showResult; }
        }
    }
}
