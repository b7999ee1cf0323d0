using System;
using System.Collections.Generic;
using System.IO;
using Android.Content.Res;
using System.Text;

namespace BaseLib
{
    /**
     * This SQLParser is very broad and simple.  
     * The point of it is to split complex SQL scripts into their individual statements,  
     * and return these individual statements as a List
     * 
     * This method does not consider how to handle the "body" of a 
     * CREATE TRIGGER statement (in which there are multiple SQL statements inside of the body)
     */
    public class SQLParser
    {

        /**
         * Parses a given SQL file (typically, a complex script with multiple SQL statements) into
         * it's individual SQL statements. Returns these statements as a List.
         * 
         * @param sqlFile the name of the SQL file in the assets
         * @param assetManager the asset manager used to open the file
         */
        public static List<string> parseSqlFile(String sqlFile, AssetManager assetManager)
        {
            // Returns null when parsing throws; an exception from Open itself is not caught here.
            List<string> ret = null;
            Stream iSql = assetManager.Open(sqlFile);
            try
            {
                ret = parseSqlFile(iSql);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            finally
            {
                iSql.Close();
            }
            return ret;
        }

        public static List<String> parseSqlFile(Stream ins)
        {
            return splitSqlScript(removeComments(ins), ';');
        }

        private static String removeComments(Stream ins)
        {
            StringBuilder sqlBuffer = new StringBuilder();
            StreamReader br = new StreamReader(ins);
            try
            {
                String line;
                String keep = null;
                while ((line = br.ReadLine()) != null)
                {
                    // Trimmed lines are joined with a single space, so a statement spread over
                    // lines keeps its words apart.
                    line = line.Trim();
                    if (keep == null)
                    {
                        // Only lines that start with a comment or brace marker are skipped; a
                        // trailing "--" comment after code stays in the statement.
                        if (line.StartsWith("/*"))
                        {
                            if (!line.EndsWith("*/"))
                            {
                                keep = "/*";
                            }
                        }
                        else if (line.StartsWith("{"))
                        {
                            if (!line.EndsWith("}"))
                            {
                                keep = "{";
                            }
                        }
                        else if (!line.StartsWith("--") && !line.Equals(""))
                        {
                            if (sqlBuffer.Length > 0)
                            {
                                sqlBuffer.Append(' ');
                            }
                            sqlBuffer.Append(line);
                        }
                    }
                    else if (keep.Equals("/*"))
                    {
                        if (line.EndsWith("*/"))
                        {
                            keep = null;
                        }
                    }
                    else if (keep.Equals("{"))
                    {
                        if (line.EndsWith("}"))
                        {
                            keep = null;
                        }
                    }
                }//while
            }//fin
            finally
            {
                br.Close();
            }
            return sqlBuffer.ToString();
        }

        private static List<String> splitSqlScript(String script, char delim)
        {
            List<String> statements = new List<String>();
            StringBuilder sb = new StringBuilder();
            Boolean inLiteral = false;

            char[] content = script.ToCharArray();
            // Each quote toggles the literal state, so an escaped '' toggles twice and stays
            // inside the literal.
            for (int i = 0; i < script.Length; i++)
            {
                if (content[i] == '\'')
                {
                    inLiteral = !inLiteral;
                }
                if (content[i] == delim && !inLiteral)
                {
                    // Empty statements between consecutive delimiters are dropped.
                    if (sb.ToString().Trim().Length > 0)
                    {
                        statements.Add(sb.ToString().Trim());
                        sb = new StringBuilder();
                    }

                }
                else
                {
                    sb.Append(content[i]);
                }
            }
            // A final statement without a closing delimiter is still returned.
            if (sb.Length > 0)
            {
                statements.Add(sb.ToString().Trim());
            }

            return statements;
        }
    }
}
