// Stand-in for Aspose.Tasks. No served package reads Microsoft Project files, so this reads the MPX
// form, Project's text exchange format, and writes the PDF through the Aspose.Pdf stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Aspose.Pdf.Text;
using Aspose.Tasks.Saving;

namespace Aspose.Tasks
{
    public class Project
    {
        /// <summary>
        /// The task column names (record 60), then a line for each task (record 70).
        /// </summary>
        private readonly List<string> lines = new List<string>();

        /// <summary>
        /// Reads MPX: one record a line, the record number first, the fields split by the character
        /// that follows "MPX" on the first line. A binary MPP or MPT is refused.
        /// </summary>
        public Project(Stream stream)
        {
            var text = new StreamReader(stream).ReadToEnd();
            if (!text.StartsWith("MPX")) {
                throw new NotSupportedException("Only the MPX form of a project plan is read.");
            }
            var separator = text[3];
            foreach (var record in text.Split('\n')) {
                var fields = SplitRecord(record.TrimEnd('\r'), separator);
                if (fields[0] == "60" || fields[0] == "70") {
                    lines.Add(string.Join("  ", fields.GetRange(1, fields.Count - 1)));
                }
            }
        }

        /// <summary>
        /// A quoted field loses its quotes and may hold the separator.
        /// </summary>
        private static List<string> SplitRecord(string record, char separator)
        {
            var fields = new List<string>();
            var field = new StringBuilder();
            var quoted = false;
            foreach (var character in record) {
                if (character == '"') {
                    quoted = !quoted;
                } else if (character == separator && !quoted) {
                    fields.Add(field.ToString());
                    field.Clear();
                } else {
                    field.Append(character);
                }
            }
            fields.Add(field.ToString());
            return fields;
        }

        public void Save(Stream stream, SaveFileFormat format)
        {
            using (var document = new Aspose.Pdf.Document()) {
                document.Pages.Add().Paragraphs.Add(new TextFragment(string.Join("\n", lines)));
                document.Save(stream);
            }
        }
    }
}

namespace Aspose.Tasks.Saving
{
    public enum SaveFileFormat
    {
        PDF,
    }
}
