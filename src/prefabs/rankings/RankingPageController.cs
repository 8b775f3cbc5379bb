/*
 * Holds the happening ranking last passed to ShowHappening; only this class sets it.
 */
using drataVio.models.types;

namespace prefabs.rankings
{
    public class RankingPageController : FullscreenWindow
    {
        public Ranking ranking { get; private set; }

        public void ShowHappening(Ranking ranking)
        {
            this.ranking = ranking;
        }
    }
}
