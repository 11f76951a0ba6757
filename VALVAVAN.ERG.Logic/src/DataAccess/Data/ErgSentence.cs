/*
 * Holds one sentence record as a read-write ID, text value and integer format code, the last
 * exposed under the property name Code.
 */
using System;

namespace VALVAVAN.ERG.Logic.DataAccess.Data
{
    public class ErgSentence
    {
        private int ergSentenceId;
        private String stringValue;
        private int formatCode;

        public ErgSentence() { }
        public int Code { get => formatCode; set => formatCode = value; }
        public String StringValue { get => stringValue; set => stringValue = value; }
        public int ErgSentenceID { get => ergSentenceId; set => ergSentenceId = value; }
    }
}
