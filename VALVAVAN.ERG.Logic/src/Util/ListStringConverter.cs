using System;
using System.Collections;
using System.Text;

namespace VALVAVAN.ERG.Logic.Util
{
    /// <summary>
    /// This class is a helper class to convert StringBuilder to
    /// ArrayList and vice/versa
    /// </summary>
    public class ListStringConverter
    {
        public ListStringConverter()
        {
        }

        /// <summary>
        /// Method to convert a ArrayList into a StringBuilder
        /// </summary>
        /// <param name="list"></param>
        /// <returns>StringBuilder</returns>
        public static StringBuilder ListToString(ArrayList list)
        {
            StringBuilder successChList = null;

            if (list != null)
            {
                successChList = new StringBuilder();

                // Every element is cast to int; any other element type throws
                // InvalidCastException.
                foreach (int element in list)
                {
                    // Separator only before non-first items, e.g. 3,7,9 becomes "3, 7, 9". An
                    // empty list gives an empty builder; a null list gives null.
                    if (successChList.Length < 1)
                    {
                        successChList.Append(element);
                    }
                    else
                    {
                        successChList.Append(", ");
                        successChList.Append(element);
                    }
                }

            }

            return successChList;
        }


        /// <summary>
        /// Method to convert a StringBuilder into a ArrayList
        /// </summary>
        /// <param name="stringBuilder"></param>
        /// <returns>ArrayList</returns>

        public static ArrayList StringToList(StringBuilder stringBuilder)
        {
            ArrayList list = null;

            if (stringBuilder != null)
            {
                list = new ArrayList();

                String tempList = stringBuilder.ToString();

                //Create an array
                String[] successIds = tempList.Split(',');

                foreach (String ids in successIds)
                {
                        // Empty pieces from ",," or a trailing comma are skipped, but a blank like
                        // " " still reaches int.Parse and throws.
                        if (!ids.Equals(""))
                        {
                            // int.Parse tolerates the leading space left by ", " separators.
                            list.Add(int.Parse(ids));
                        }
                }
            }

            return list;
        }
    }
}
