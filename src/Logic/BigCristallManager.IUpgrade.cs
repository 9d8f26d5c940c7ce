/*
 * Declares an empty marker interface nested in the partial BigCristallManager class.
 */
namespace Logic
{
    public partial class BigCristallManager
    {
        public interface IUpgrade { }
    }
}
