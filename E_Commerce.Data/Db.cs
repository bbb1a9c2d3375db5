/*
 * Runs parameterised SQL against MySQL. Query, Scalar and Execute each open their own connection
 * through Open and dispose it before returning. All three build their command through Command,
 * which binds the extra arguments by position, so the SQL must name its placeholders @p0, @p1 and
 * so on in argument order.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using MySqlConnector;

namespace E_Commerce.Data
{
    // Opens connections from the "ECommerce" connection string of Web.config; values go in as @p0, @p1, ...
    public static class Db
    {
        /// <summary>
        /// Null when the config has no "ECommerce" entry. It is a writable public field, so
        /// changing it redirects every later Open.
        /// </summary>
        public static string ConnectionString = ConfigurationManager.ConnectionStrings["ECommerce"]?.ConnectionString;

        public static MySqlConnection Open()
        {
            MySqlConnection connection = new MySqlConnection(ConnectionString);
            connection.Open();
            return connection;
        }

        static MySqlCommand Command(MySqlConnection connection, string sql, object[] values)
        {
            MySqlCommand command = new MySqlCommand(sql, connection);
            // The i-th value becomes @pi: for ("... WHERE Id = @p0 AND Status = @p1", 4, 5), @p0
            // is 4 and @p1 is 5.
            for (int i = 0; i < values.Length; i++)
                command.Parameters.AddWithValue("@p" + i, values[i]);
            return command;
        }

        /// <summary>
        /// Every row is mapped by read before the reader and connection are disposed, so the
        /// returned list stays usable afterwards.
        /// </summary>
        public static List<T> Query<T>(string sql, Func<MySqlDataReader, T> read, params object[] values)
        {
            List<T> list = new List<T>();
            using (MySqlConnection connection = Open())
            using (MySqlDataReader reader = Command(connection, sql, values).ExecuteReader())
                while (reader.Read())
                    list.Add(read(reader));
            return list;
        }

        public static object Scalar(string sql, params object[] values)
        {
            using (MySqlConnection connection = Open())
                return Command(connection, sql, values).ExecuteScalar();
        }

        public static int Execute(string sql, params object[] values)
        {
            using (MySqlConnection connection = Open())
                return Command(connection, sql, values).ExecuteNonQuery();
        }
    }
}
