using System;
using System.Data;
using System.Linq;

namespace DotNetAES.Extensions
{
    /// <summary>
    /// Extension methods that copy a DataTable into a new one whose columns are all added by name
    /// only, so every copied column takes the default string type and the copy has no keys or
    /// constraints of the source.
    /// </summary>
    public static class AESDataTableExtensions
    {
        /// <summary>
        /// Returns <see cref="DataTable"/> object of all the values of data AES decrypted
        /// </summary>
        public static DataTable AESDecrypt(this DataTable data, string ivColumnName, object key)
        {
            //Check data argument
            if (data == null || data.Rows.Count == 0 || !data.Columns.Contains(ivColumnName))
                return data;

            //Create DataTable
            var dataDecrypted = new DataTable();
            // Copies the column layout in the same order, so the row loop can address columns of
            // the copy by the source column name.
            foreach (DataColumn column in data.Columns)
            {
                // Added without a type, so the new column holds strings and each decrypted value
                // is requested as string.
                dataDecrypted.Columns.Add(column.ColumnName);
            }

            //Fill rows
            foreach (DataRow row in data.Rows)
            {
                // A new row of the copy is filled per source row; the source row is never
                // modified.
                DataRow rowDecrypted = dataDecrypted.NewRow();

                foreach (DataColumn column in data.Columns)
                {
                    // The IV column is matched case-insensitively here, while Columns.Contains
                    // above uses the table's own name comparison; DBNull and blank text are copied
                    // as they are rather than decrypted.
                    if (column.ColumnName.ToLower() != ivColumnName.ToLower() && row[column] != DBNull.Value && !string.IsNullOrWhiteSpace(row[column].ToString()))
                    {
                        // Each row is decrypted with the IV stored in that same row, since
                        // encryption creates a fresh IV per row.
                        rowDecrypted[column.ColumnName] = AES.DecryptToType<string>(row[column], key, row[ivColumnName]);
                    }
                    else //IV column, empty value or null
                    {
                        // The IV itself, nulls and blank strings pass through so a later encrypt
                        // or decrypt of this row can still find its IV.
                        rowDecrypted[column.ColumnName] = row[column];
                    }
                }

                // Rows are added in source order, so row positions match between input and output.
                dataDecrypted.Rows.Add(rowDecrypted);
            }

            // On null, empty or a table without the IV column the input itself is returned, so
            // callers cannot tell from the result whether decryption ran.
            return dataDecrypted;
        }

        /// <summary>
        /// 
        /// Returns <see cref="DataTable"/> object of all the values of data AES decrypted except the ones supplied by the columns
        /// supplied.
        ///     
        /// Example:
        /// 
        ///     var decryptedTable = table.AESDecryptIgnore("iv", key: SOMEKEYHERE, ignoreColumns: new string[] { "ID" });  
        ///     
        /// How to Call
        /// 
        ///     -> decryptedTable is the datatable that the supplied table will be copied and the supplied columns 
        ///     will be decrypted skipping the columns in the ignoreColumns
        ///     -> In the .AESDecryptIgnore method the params are as follows: 
        ///     -> ("iv") the columnName that contains the iv that was supplied by the .AESEncrypt* method
        ///     -> (key) the key that was supplied by the .AESEncrypt* method
        ///     -> (ignoreColumns) the array of columns in the table that do not need to be decrypted   
        ///   
        /// </summary>
        /// <param name="ignoreColumns">The columns that do not needed to be decrypted</param>
        public static DataTable AESDecryptIgnore(this DataTable data, string ivColumnName, object key, params string[] ignoreColumns)
        {
            //Check data argument
            if (data == null || data.Rows.Count == 0 || !data.Columns.Contains(ivColumnName))
                return data;

            // check ignore columns to see if the columns exist in the table if it does not
            // throw an ArgumentException
            foreach (string column in ignoreColumns)
            {
                // Every ignored name must exist in the table; a single unknown name throws before
                // any row is processed.
                if (!data.Columns.Contains(column))
                {
                    // With no ignore names passed, params yields an empty array, so this loop runs
                    // zero times.
                    throw new ArgumentException("A column in the ignoreColumns does not exist in the supplied DataTable.");
                }
            }

            //Create DataTable
            var dataDecrypted = new DataTable();
            // Same column copy as in AESDecrypt: names only, string type, source order.
            foreach (DataColumn column in data.Columns)
            {
                dataDecrypted.Columns.Add(column.ColumnName);
            }

            //Fill rows
            foreach (DataRow row in data.Rows)
            {
                // One output row per input row, decrypted with that row's own IV.
                DataRow rowDecrypted = dataDecrypted.NewRow();

                // With no ignore names, every non-empty column other than the IV column is
                // decrypted.
                foreach (DataColumn column in data.Columns)
                {
                    //Default Checks
                    if (column.ColumnName.ToLower() != ivColumnName.ToLower() && row[column] != DBNull.Value &&
                        !string.IsNullOrWhiteSpace(row[column].ToString()) && (ignoreColumns == null
                        || !ignoreColumns.Contains(column.ColumnName)))
                    {
                        //Decrypt and store to rowDecrypted
                        rowDecrypted[column.ColumnName] = AES.DecryptToType<string>(row[column], key, row[ivColumnName]);
                    }
                    else //Ignore columns or one of the default checks failed
                    {
                        //Store current column without decrypting
                        rowDecrypted[column.ColumnName] = row[column];
                    }
                }

                // Output rows keep the order of the input rows.
                dataDecrypted.Rows.Add(rowDecrypted);
            }

            // Returns a new table except for the early-exit cases, which return the input object.
            return dataDecrypted;
        }

        /// <summary>
        /// <para>
        /// 
        /// Returns <see cref="DataTable"/> object of all the supplied columns AES decrypted,
        /// all other columns in the table will not be decrypted.
        ///     
        /// Example:
        /// 
        ///     var decryptedTable = table.AESDecryptOnly("iv", key: SomeKeyHere, onlyColumns: new string[] { "FirstName", "LastName" });
        ///     
        /// How to Call:
        /// 
        ///     -> decryptedTable is the datatable that the supplied table will be copied and the supplied columns 
        ///     will be decrypted ignoring all other columns except the columns in the onlyColumns columns 
        ///     -> In the .AESDecryptOnly method the params are as follows: 
        ///     -> ("iv") the columnName that contains the iv that was supplied by the .AESEncrypt* method
        ///     -> (key) the key that was supplied by the .AESEncrypt* method
        ///     -> (onlyColumnn) the array of columns in the table that need to be decrypted   
        /// 
        /// </para>
        /// </summary>
        /// <param name="onlyColumns">The columns that needed to be decrypted</param>
        public static DataTable AESDecryptOnly(this DataTable data, string ivColumnName, object key, params string[] onlyColumns)
        {
            //Check data argument
            if (data == null || data.Rows.Count == 0 || !data.Columns.Contains(ivColumnName) ||
                onlyColumns == null || onlyColumns.Length == 0)
                return data;

            // check the onlyColumns list to see if all of the columns exists in the supplied data
            // if it does not throw an ArgumentException
            foreach (string column in onlyColumns)
            {
                // All names in onlyColumns must exist, otherwise an ArgumentException is thrown
                // before any output is built.
                if (!data.Columns.Contains(column))
                {
                    // A null or empty onlyColumns list never reaches here because it returns the
                    // input table unchanged above.
                    throw new ArgumentException("A column in the onlyColumns does not exist in the supplied DataTable.");
                }
            }

            //Create DataTable
            var dataDecrypted = new DataTable();
            // Copies column names in order; the copy's columns are untyped strings.
            foreach (DataColumn column in data.Columns)
            {
                dataDecrypted.Columns.Add(column.ColumnName);
            }

            //Fill rows
            foreach (DataRow row in data.Rows)
            {
                // One output row per input row, in order.
                DataRow rowDecrypted = dataDecrypted.NewRow();

                // Only columns named in onlyColumns are decrypted, using an exact, case-sensitive
                // match through Contains.
                foreach (DataColumn column in data.Columns)
                {
                    if (column.ColumnName.ToLower() != ivColumnName.ToLower() && row[column] != DBNull.Value &&
                        !string.IsNullOrWhiteSpace(row[column].ToString()) 
                        && onlyColumns.Contains(column.ColumnName)) //Only some columns
                    {
                        //Decrypt and store to rowDecrypted DataRow
                        //Must pass iv to decrypt function
                        rowDecrypted[column.ColumnName] = AES.DecryptToType<string>(row[column], key, row[ivColumnName]);
                    }
                    else //IV column, empty value, null or not defined in onlyColumns
                    {
                        //Store current column without decrypting
                        rowDecrypted[column.ColumnName] = row[column];
                    }
                }

                // The row is added after all of its columns have been filled.
                dataDecrypted.Rows.Add(rowDecrypted);
            }

            // A new table is returned; the input table is left as it was.
            return dataDecrypted;
        }

        /// <summary>
        /// <para>
        /// 
        /// Returns <see cref="DataTable"/> object of all the values of data AES encrypted
        ///     
        /// Example:
        /// 
        ///     var encryptedTable = originalTable.AESEncrypt("iv", key: SomeKeyHere);
        ///     
        ///     How to Call:
        ///     
        ///             -> encryptedTable is the datatable that the originalTable will be copied and all the data will be encrypted. 
        ///             Please note that the originalTable must have an additional column in which to store the IV 
        ///             -> originalTable that exist in current scopt of the calling method or Outer scope of the calling method the needed 
        ///             columns to be encrypted must be processed via a .Select into an anonymous type or the columns must not exist in the 
        ///             datatable at a later date otherwise the IV will encrypt columns that should not be encrypted and could not retrieve the project data properly
        ///             ***Please Note that the .AESEncrypt* will not check the parameters of an anonymous type or an Ilist&lt;T&gt; type to see if the columns are the 
        ///             right data type which is .AESEncrypt* only works with the DataTable type as of the current version***
        ///             -> In the .AESEncrypt method the params are as follows: 
        ///             -> ("iv") the columnName that contains the iv to be supplied 
        ///             -> (key) the key that is supplied must be your encrypted key. 
        ///   
        /// </para>
        /// </summary>
        public static DataTable AESEncrypt(this DataTable data, string ivColumnName, object key)
        {
            //Check data argument
            if (data == null || data.Rows.Count == 0)
                return data;

            //Add ivColumn if not exists
            if (!data.Columns.Contains(ivColumnName))
                data.Columns.Add(ivColumnName);

            //Create DataTable
            var dataEncrypted = new DataTable();
            // The IV column has already been added to data above, so it is copied here as well and
            // can receive the row's IV.
            foreach (DataColumn column in data.Columns)
            {
                // Untyped columns let ciphertext strings be stored in columns whose source type
                // was numeric or a date.
                dataEncrypted.Columns.Add(column.ColumnName);
            }

            //Fill rows
            foreach (DataRow row in data.Rows)
            {
                // A fresh IV for every row, so equal plaintexts in different rows give different
                // ciphertexts; all columns of the row share this IV.
                string iv = AES.CreateStringIV();
                // The source row is only read; its values stay in plaintext.
                DataRow rowEncrypted = dataEncrypted.NewRow();

                // Every column except the IV is encrypted, including key columns such as an ID.
                foreach (DataColumn column in data.Columns)
                {
                    // Case-insensitive, so an IV column named "IV" is matched when "iv" is passed.
                    if (column.ColumnName.ToLower() == ivColumnName.ToLower()) //IV column
                    {
                        // Any value already in the IV column is replaced with the new IV.
                        rowEncrypted[column.ColumnName] = iv;
                    }
                    else if (row[column] != DBNull.Value && !string.IsNullOrWhiteSpace(row[column].ToString()))
                    {
                        //Encrypt and store to rowEncrypted DataRow
                        rowEncrypted[column.ColumnName] = AES.EncryptToString(row[column].ToString(), key, iv);
                    }
                    else //Empty value or null
                    {
                        //Store current column without encrypting
                        rowEncrypted[column.ColumnName] = row[column];
                    }
                }

                //Add encrypted row
                dataEncrypted.Rows.Add(rowEncrypted);
            }

            // Side effect: the input table keeps the IV column added above, even though its values
            // are only set in the returned copy.
            return dataEncrypted;
        }

        /// <summary>
        /// <para>
        /// 
        /// Returns <see cref="DataTable"/> object of all the values of data AES encrypted except the ones supplied by the columns
        /// supplied.
        ///     
        /// Example:
        /// 
        ///     var encryptedTable = originalTable.AESEncryptIgnore("iv", key: SomeKeyHere, ignoreColumns: new string[] { "ID" });  
        ///     
        /// How to Call
        /// 
        ///     -> encryptedTable is the datatable that the originalTable will be copied and the supplied columns will be encrypted skipping the columns in the ignoreColumns
        ///     Please note that the originalTable must have an additional column in which to store the IV 
        ///     -> originalTable that exist in current scopt of the calling method or Outer scope of the calling method the needed 
        ///     columns to be encrypted must be processed via a .Select into an anonymous type or the columns must not exist in the 
        ///     datatable at a later date otherwise the IV will encrypt columns that should not be encrypted and could not retrieve the project data properly
        ///     ***Please Note that the .AESEncrypt* will not check the parameters of an anonymous type or an Ilist&lt;T&gt; type to see if the columns are the 
        ///     right data type which is .AESEncrypt* only works with the DataTable type as of the current version***
        ///     -> In the .AESEncryptIgnore method the params are as follows: 
        ///     -> ("iv") the columnName that contains the iv to be supplied 
        ///     -> (key) the key that is supplied must be your encrypted key.
        ///     -> (ignoreColumns) the array of columns in the table that do not need to be encrypted   
        /// 
        /// </para>
        /// </summary>
        public static DataTable AESEncryptIgnore(this DataTable data, string ivColumnName, object key, params string[] ignoreColumns)
        {
            //Check data argument
            if (data == null || data.Rows.Count == 0)
                return data;

            // check ignore columns to see if the columns exist in the table if it does not
            // throw an ArgumentException
            foreach (string column in ignoreColumns)
            {
                // Validation runs before the IV column is added, so a bad name throws without
                // altering the input table.
                if (!data.Columns.Contains(column))
                {
                    throw new ArgumentException("A column in the ignoreColumns does not exist in the supplied DataTable.");
                }
            }

            //Add ivColumn if not exists
            if (!data.Columns.Contains(ivColumnName))
                data.Columns.Add(ivColumnName);


            //Create DataTable
            var dataEncrypted = new DataTable();
            // The copied column set includes the IV column that was just added.
            foreach (DataColumn column in data.Columns)
            {
                dataEncrypted.Columns.Add(column.ColumnName);
            }

            //Fill rows
            foreach (DataRow row in data.Rows)
            {
                // A new IV per row; every encrypted column in the row uses it, and decryption
                // needs it back from the same row.
                string iv = AES.CreateStringIV();
                // The output row starts empty and every column is set below.
                DataRow rowEncrypted = dataEncrypted.NewRow();

                // With no ignore names, every non-empty column other than the IV column is
                // encrypted.
                foreach (DataColumn column in data.Columns)
                {
                    // The IV column is filled with this row's IV regardless of the ignore list.
                    if (column.ColumnName.ToLower() == ivColumnName.ToLower()) //IV column
                    {
                        rowEncrypted[column.ColumnName] = iv;
                    }
                    else if (row[column] != DBNull.Value && !string.IsNullOrWhiteSpace(row[column].ToString()) &&
                        (ignoreColumns == null ||
                        !ignoreColumns.Contains(column.ColumnName))) //Ignore some columns
                    {
                        //Encrypt and store to rowEncrypted DataRow
                        rowEncrypted[column.ColumnName] = AES.EncryptToString(row[column].ToString(), key, iv);
                    }
                    else //Empty value, null or in ignored columns
                    {
                        //Store current column without encrypting
                        rowEncrypted[column.ColumnName] = row[column];
                    }
                }

                //Add encrypted row
                dataEncrypted.Rows.Add(rowEncrypted);
            }

            // The input table keeps the added IV column; the encrypted values exist only in the
            // returned copy.
            return dataEncrypted;
        }

        /// <summary>
        /// <para>
        /// 
        /// Returns <see cref="DataTable"/> object of all the supplied columns AES encrypted, all other columns in the table will not be encrypted.
        ///     
        /// Example:
        /// 
        ///     var encryptedTable = originalTable.AESEncryptOnly("iv", key: SomeKeyHere, onlyColumns: new string[] { "FirstName", "LastName" });
        ///     
        /// How to Call:
        /// 
        ///     -> encryptedTable is the datatable that the originalTable will be copied and the supplied columns will be encrypted ignoring all 
        ///     other columns except the columns in the onlyColumns columns 
        ///     Please note that the originalTable must have an additional column in which to store the IV 
        ///     -> originalTable that exist in current scopt of the calling method or Outer scope of the calling method the needed 
        ///     columns to be encrypted must be processed via a .Select into an anonymous type or the columns must not exist in the 
        ///     datatable at a later date otherwise the IV will encrypt columns that should not be encrypted and could not retrieve the project data properly
        ///     ***Please Note that the .AESEncrypt* will not check the parameters of an anonymous type or an Ilist&lt;T&gt; type to see if the columns are the 
        ///     right data type which is .AESEncrypt* only works with the DataTable type as of the current version***
        ///     -> In the .AESEncryptOnly method the params are as follows: 
        ///     -> ("iv") the columnName that contains the iv to be supplied 
        ///     -> (key) the key that is supplied must be your encrypted key.
        ///     -> (onlyColumnn) the array of columns in the table that need to be encrypted   
        /// 
        /// </para>
        /// </summary>
        public static DataTable AESEncryptOnly(this DataTable data, string ivColumnName, object key, params string[] onlyColumns)
        {
            //Check data argument
            if (data == null || data.Rows.Count == 0 || onlyColumns == null || onlyColumns.Length == 0)
                return data;

            // check the onlyColumns list to see if all of the columns exists in the supplied data
            // if it does not throw an ArgumentException
            foreach (string column in onlyColumns)
            {
                // Validation runs before the IV column is added, so a thrown exception leaves the
                // input schema unchanged.
                if (!data.Columns.Contains(column))
                {
                    // The message names no column, so the failing name has to be found by
                    // comparing onlyColumns with the table.
                    throw new ArgumentException("A column in the onlyColumns that has been supplied does not exist in the DataTable supplied");
                }
            }

            //Add ivColumn if not exists
            if (!data.Columns.Contains(ivColumnName))
                data.Columns.Add(ivColumnName);


            //Create DataTable
            var dataEncrypted = new DataTable();
            // The copy includes the IV column, which ends up holding one IV per row.
            foreach (DataColumn column in data.Columns)
            {
                dataEncrypted.Columns.Add(column.ColumnName);
            }

            //Fill rows
            foreach (DataRow row in data.Rows)
            {
                // Fresh per-row IV, shared by all encrypted columns of that row.
                string iv = AES.CreateStringIV();
                // Columns not listed in onlyColumns are copied as plaintext into this row.
                DataRow rowEncrypted = dataEncrypted.NewRow();

                // An IV column named in onlyColumns is still written with the IV, because the IV
                // check comes first.
                foreach (DataColumn column in data.Columns)
                {
                    // Case-insensitive IV match, while the onlyColumns match below is
                    // case-sensitive.
                    if (column.ColumnName.ToLower() == ivColumnName.ToLower()) //IV column
                    {
                        // Overwrites whatever the input row held in its IV column.
                        rowEncrypted[column.ColumnName] = iv;
                    }
                    else if (row[column] != DBNull.Value && !string.IsNullOrWhiteSpace(row[column].ToString())
                        && onlyColumns.Contains(column.ColumnName)) //Only some columns
                    {
                        //Encrypt and store to rowEncrypted DataRow
                        rowEncrypted[column.ColumnName] = AES.EncryptToString(row[column].ToString(), key, iv);
                    }
                    else //Empty value, null or not in the onlyColumns list
                    {
                        //Store current column without encrypting
                        rowEncrypted[column.ColumnName] = row[column];
                    }
                }

                //Add encrypted row
                dataEncrypted.Rows.Add(rowEncrypted);
            }

            // Returns the encrypted copy; the input table keeps the added IV column and its
            // plaintext values.
            return dataEncrypted;
        }
    }
}
