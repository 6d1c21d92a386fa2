// Stand-in for the WordsMatching library (not served): the similarity of two strings, 0..1
// (1 when equal), as one minus the normalized Levenshtein distance of F23.StringSimilarity.
using F23.StringSimilarity;

namespace WordsMatching
{
    public class MatchsMaker
    {
        public float Score { get; }

        public MatchsMaker(string left, string right) =>
            Score = (float)new NormalizedLevenshtein().Similarity(left, right);
    }
}
