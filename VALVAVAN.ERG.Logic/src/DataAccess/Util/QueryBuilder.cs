/*
 * Holds SQL text and a growing list of typed parameters built through chainable Add calls, then
 * runs the query and maps each row through a caller-supplied function. Parameters stay in the
 * order they were added. They are copied onto a new command only inside Find, so one builder can
 * run Find repeatedly with the same parameters. Retrieve uses Find and keeps only the first
 * result. Every failure during a run surfaces as DataAccessException, with the query text in the
 * message.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using VALVAVAN.ERG.Logic.Util;

namespace VALVAVAN.ERG.Logic.DataAccess.Util
{
    public class QueryBuilder<T>
    {

        private static ILog logger = ErgLogManager.GetLogger("QueryBuilder");

        public string Query { get; }
        /// <summary>
        /// Nothing removes entries, so parameters added twice under one name are both passed to the
        /// command.
        /// </summary>
        private List<Param> mParameters = new List<Param>();

        public QueryBuilder(string query)
        {
            Query = query;
        }

        #region Parameters

        /// <summary>
        /// Returns the same builder so that calls can be chained.
        /// </summary>
        public QueryBuilder<T> AddParameter(Param param)
        {
            mParameters.Add(param);
            return this;
        }

        public QueryBuilder<T> AddParam(string name, DbType type, object value)
        {
            return AddParameter(new Param(name, type, value));
        }

        public QueryBuilder<T> AddIntParam(string name, int value)
        {
            return AddParam(name, DbType.Int32, value);
        }

        /// <summary>
        /// Unboxing through object to int only works when the enum's underlying type is int. Any
        /// other enum, for example one based on byte, is logged and no parameter is added.
        /// </summary>
        public QueryBuilder<T> AddIntParam(string name, Enum value)
        {
            if (Enum.GetUnderlyingType(value.GetType()) != typeof(int))
            {
                logger.Error("The enum passed into AddIntEnumParam is required to have an underlying type of int.");
                return this;
            }

            return AddIntParam(name, (int)((object)value));
        }

        /// <summary>
        /// When addToQuery is false the builder is returned unchanged and the query text is
        /// untouched, so the SQL must still make sense without this parameter.
        /// </summary>
        public QueryBuilder<T> ConditionallyAddIntParam(string name, int value, bool addToQuery)
        {
            if (!addToQuery)
            {
                return this;
            }
            return AddIntParam(name, value);
        }

        public QueryBuilder<T> AddStringParam(string name, string value)
        {
            return AddParam(name, DbType.String, value);
        }

        public QueryBuilder<T> ConditionallyAddStringParam(string name, string value, bool addToQuery)
        {
            if (!addToQuery)
            {
                return this;
            }
            return AddStringParam(name, value);
        }

        #endregion

        #region Query

        /// <summary>
        /// Each call opens its own connection, command and reader and disposes all three. All rows
        /// are mapped into the list before the reader closes, so the function's results must not
        /// depend on the reader afterwards.
        /// </summary>
        public List<T> Find(Func<IDataReader, T> buildInstanceFunc)
        {
            List<T> instances = new List<T>();
            
            try
            {
                using (IDbConnection connection = DbConnectionFactory.Instance.GetConnection())
                {
                    using (IDbCommand command = connection.CreateCommand())
                    {
                        command.CommandType = CommandType.Text;
                        command.CommandText = Query;

                        foreach (Param param in mParameters)
                        {

                            // Every stored parameter is attached with Input direction, whatever
                            // kind it is.
                            command.addParameter(param.Name, param.Type, ParameterDirection.Input, param.Value);
                        }

                        // The connection is opened only after the command and its parameters are
                        // fully set up, and before ExecuteReader, which needs an open connection.
                        DbConnectionFactory.Open(connection);
                        using (IDataReader reader = command.ExecuteReader())
                        { 
                            while (reader.Read()) 
                            {
                                // The function is called once per row while the reader sits on
                                // that row. Calling Read inside it would skip rows.
                                instances.Add(buildInstanceFunc(reader));
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The original exception is kept only as text, appended to the query in the
                // message. Mapping errors thrown by buildInstanceFunc are wrapped the same way.
                throw new DataAccessException(String.Format("Error finding results using query: {0}\n", Query) + e);
            }

            return instances;
        }

        public T Retrieve(Func<IDataReader, T> buildInstanceFunc)
        {
            // Runs the full query and maps every row before keeping the first. No rows gives
            // default(T), which is null for reference types.
            return Find(buildInstanceFunc).FirstOrDefault();
        }

        #endregion
        /// <summary>
        /// Immutable name, type and value held until Find attaches them to a command.
        /// </summary>
        public class Param
        {
            public string Name { get; }
            public DbType Type { get; }
            public object Value { get; }

            public Param(string name, DbType type, object value)
            {
                Name = name;
                Type = type;
                Value = value;
            }
        }
    }
}
