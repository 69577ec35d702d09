// Stands in for the file path generator library: a file name pattern made of the article's
// fields, joined by a separator.
namespace Dial.FilepathGenerator.GenerationPattern.Enums
{
    public enum SeparatorOptions
    {
        EmptySpace
    }

    public enum DynamicPatternOptions
    {
        Manufacturer,
        ArticleNumber
    }
}

namespace Dial.FilepathGenerator.GenerationPattern
{
    using Dial.FilepathGenerator.GenerationPattern.Enums;

    public class PatternFragment
    {
        public PatternFragment(DynamicPatternOptions option)
        {
            Option = option;
        }

        public DynamicPatternOptions Option { get; }
    }

    public class FilenamePattern
    {
        public SeparatorOptions Separator { get; set; }
        public List<PatternFragment> PatternOptions { get; } = new List<PatternFragment>();

        /// <summary>
        /// Joins the article's values in the pattern's order, without characters that a file name
        /// cannot hold.
        /// </summary>
        public string CreateFileName(Structure.Article article)
        {
            var parts = PatternOptions.Select(p => p.Option == DynamicPatternOptions.Manufacturer ? article.Manufacturer : article.Number)
                .Where(p => !string.IsNullOrWhiteSpace(p));
            var name = string.Join(" ", parts);
            return string.Concat(name.Split(Path.GetInvalidFileNameChars()));
        }
    }
}
