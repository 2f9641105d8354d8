/*
 * Pairs a record key with an integer rank, with no behaviour.
 */
namespace ALDANIX.Business.Entity
{
    public class RankOrderingInfo
    {
        public string Key { get; set; }
        public int Rank { get; set; }
    }
}
