/*
 * Adds a parameter to an IDbCommand and returns it so the caller can adjust it further. The
 * parameter gets its name, DbType, direction and value before it is added. The int and string
 * helpers fix the DbType and always use Input direction.
 */
using System.Data;

namespace VALVAVAN.ERG.Logic.DataAccess.Util
{
    public static class IDbCommandExtensions
    {
        public static IDbDataParameter addIntInputParameter(this IDbCommand command, string parameterName, int value)
        {
            return command.addParameter(parameterName, DbType.Int32, ParameterDirection.Input, value);
        }

        public static IDbDataParameter addStringInputParameter(this IDbCommand command, string parameterName, string value)
        {
            return command.addParameter(parameterName, DbType.String, ParameterDirection.Input, value);
        }

        public static IDbDataParameter addParameter(this IDbCommand command, string parameterName, DbType dbType, ParameterDirection parameterDirection, object value)
        {
            // CreateParameter returns a parameter of the command's provider type, and it does not
            // belong to the command until Parameters.Add runs.
            IDbDataParameter param = command.CreateParameter();
            param.ParameterName = parameterName;
            param.DbType = dbType;
            param.Direction = parameterDirection;
            param.Value = value;
            command.Parameters.Add(param);
            return param;
        }
    }
}
