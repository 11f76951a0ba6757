/*
 * Holds one distance sentence: its id, its text and its locale, all set together by the one
 * constructor.
 */
using VALVAVAN.ERG.Logic.Util;

namespace VALVAVAN.ERG.Logic.DataAccess.Data
{
    public class ErgGuideDistanceSentence
    {
        public int Id { get; set; }

        public string Text { get; set; }

        public UFLocale.Locale Locale { get; set; }

        public ErgGuideDistanceSentence(int id, string text, UFLocale.Locale locale)
        {
            Id = id;
            Text = text;
            Locale = locale;
        }
    }
}
