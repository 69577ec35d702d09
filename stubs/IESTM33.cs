// Stands in for the IES TM-33 export library: one XML file a lamp, named by a template whose
// placeholders <Article_Name>, <Article_Number> and <Lamp_Name> are filled per file.
using System.Xml.Linq;

namespace Dial.IESTM33.Parsing
{
    public class IESTM33Exporter
    {
        public IESTM33Exporter(Structure.DBA dba)
        {
        }

        public void ExportIESTM33s(Structure.Article article, string folder, string fileNamingTemplate)
        {
            foreach (var lamp in article.Lamps)
            {
                var name = fileNamingTemplate.Replace("<Article_Name>", article.Name)
                    .Replace("<Article_Number>", article.Number).Replace("<Lamp_Name>", lamp.Name);
                name = string.Concat(name.Split(Path.GetInvalidFileNameChars()));
                new XElement("IESTM33",
                    new XElement("Header",
                        new XElement("Manufacturer", article.Manufacturer),
                        new XElement("CatalogNumber", article.Number),
                        new XElement("Description", article.Name)),
                    new XElement("Emitter",
                        new XElement("Description", lamp.Name),
                        new XElement("Photometry", Convert.ToBase64String(lamp.Photometry ?? []))))
                    .Save(Path.Combine(folder, name + ".xml"));
            }
        }
    }
}
