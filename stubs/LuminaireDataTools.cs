// Plain stand-in for the lighting-design host's luminaire tools. The host program is not part of
// this project: "sending to the project" writes the luminaire (the catalogue article as JSON) into
// the folder LightingProject in the temporary folder, which stands in for the host's project.
namespace Dial.Dialux.LuminaireDataTools
{
    public class ULDCreatorClass
    {
        private byte[] _luminaire;

        public void CreateFromSafearray(byte[] luminaire)
        {
            _luminaire = luminaire;
        }

        public void SendToProject()
        {
            var folder = Path.Combine(Path.GetTempPath(), "LightingProject");
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, $"Luminaire_{DateTime.Now:yyyyMMddHHmmssfff}.uld"), _luminaire);
        }
    }

    public static class ULDEngine
    {
        /// <summary>
        /// An article without lamps, or with a lamp that has no photometry, is invalid.
        /// </summary>
        public static bool HasArticleInvalidPhotometries(Structure.Article article)
        {
            return article.Lamps.Count == 0 || article.Lamps.Any(l => l.Photometry == null || l.Photometry.Length == 0);
        }

        public static void CreateULDAndSendToProject(Structure.Article article)
        {
            var creator = new ULDCreatorClass();
            creator.CreateFromSafearray(Structure.Helper.Serialize(article));
            creator.SendToProject();
        }
    }
}
