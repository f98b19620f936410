/*
 * Runs a document generator over a template, a data file and a destination path, and flattens its
 * outcome into a string array of five-field records. Each record holds "1", a status or type, a
 * code, a message and a last field that only the Error record fills, with the stack trace. The
 * first record is the summary: Success with 0, Failed with -1, or Error with -2 when something
 * throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using draderex.WordGenerator;

namespace draderex.WordGenerator
{
    public class GeneratorWrapper
    {
        public GeneratorWrapper()
        {
        }

        public string[] Generate(string templateFile, string dataFile, string destinationFile)
        {
            List<string> result = new List<string>();
            try
            {
                // Empty paths also throw, and the catch below turns that into the Error record, so
                // callers never see the exception.
                if (string.IsNullOrEmpty(templateFile)) throw new ArgumentNullException("templateFile");
                if (string.IsNullOrEmpty(dataFile)) throw new ArgumentNullException("dataFile");
                if (string.IsNullOrEmpty(destinationFile)) throw new ArgumentNullException("destinationFile");

                DalreRel.Tools.IGenerator generator = new DalreRel.Tools.Word.Generator.Generator();
                generator.TemplateFile = templateFile;
                generator.DataFile = dataFile;
                generator.DestinationFile = destinationFile;
                bool success = generator.Generate();

                if (generator.Results != null)
                {
                    foreach (var res in generator.Results)
                    {
                        if (res != null)
                        {
                            // Null entries are skipped, so two non-null results plus the summary
                            // give fifteen strings.
                            result.AddRange(new string[] { "1", res.Type.ToString(), res.Code.ToString(), res.Message, "" });
                        }
                    }
                }

                if (success)
                    result.InsertRange(0, new string[] { "1", "Success", "0", "Generating document was successful.", "" });
                else
                    result.InsertRange(0, new string[] { "1", "Failed", "-1", "Generating document finished with errors. See further messages for details.", "" });
            }
            catch (Exception ex)
            {
                // Inserted at index 0, ahead of any result records already added.
                result.InsertRange(0, new string[] { "1", "Error", "-2", ex.Message, ex.StackTrace });
            }
            return result.ToArray();
        }
    }
}
