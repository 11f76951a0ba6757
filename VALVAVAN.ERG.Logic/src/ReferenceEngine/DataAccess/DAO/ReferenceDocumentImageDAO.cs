using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VALVAVAN.ERG.Logic.DataAccess.Util;
using VALVAVAN.ERG.Logic.ReferenceEngine.DataAccess.Data;
using System.Data;
using static VALVAVAN.ERG.Logic.Util.UFLocale;

namespace VALVAVAN.ERG.Logic.ReferenceEngine.DataAccess.DAO {
	/// <summary>
	/// This class provides the data access mechanism for reference document images
	/// </summary>
	/// 
	public class ReferenceDocumentImageDAO {

		public ReferenceDocumentImageDAO() { }

		/// <summary>
		/// Retrieves the referenceDocumentImageList with the given referenceDocumentID
		/// </summary>
		/// <param name="referenceDocument">the ReferenceDocument whose ReferenceDocumentImages will be found</param>
		/// <returns>The ReferenceDocumentImages that reference the specified ReferenceDocument</returns>
		public static List<HtmlImage> FindReferenceDocumentImages(ReferenceDocument referenceDocument) {
			// Keyed by image file name, so a localized image hides the English image with the same
			// name.
			Dictionary<string, HtmlImage> imageTable = new Dictionary<string, HtmlImage>();
			ReferenceDocumentImage image;
			string lastKey;
			
			IDataReader reader = null;
			IDataReader fallBackReader = null;
			IDbConnection connection = DbConnectionFactory.Instance.GetConnection();
			try {
				using (IDbCommand cmd = connection.CreateCommand()) {
					cmd.CommandText =
						"SELECT rdi.reference_document_image_id, rdi.file_name " +
						"FROM reference_document_image " +
						"rdi INNER JOIN reference_document rd " +
						"ON rdi.reference_document_id = rd.reference_document_id " +
						"WHERE rd.file_name = @fileName " +
						"AND rdi.locale_id = @imageLocale " +
						"AND rd.locale_id = @docLocale";
					cmd.CommandType = CommandType.Text;


					cmd.addStringInputParameter("@fileName", referenceDocument.FileName);
					// Both locale parameters are kept so they can be reassigned when the same
					// command is reused for the English pass.
					IDbDataParameter idbLocale = cmd.addIntInputParameter("@imageLocale", (int)(referenceDocument.Locale));
					IDbDataParameter idbDocLocale = cmd.addIntInputParameter("@docLocale", (int)(referenceDocument.Locale));
					DbConnectionFactory.Open(connection);
					reader = cmd.ExecuteReader();

					// Add all images in 'locale'
					while (reader.Read()) {
						image = new ReferenceDocumentImage(
							QueryUtil.GetInt(reader, 0), 
							QueryUtil.GetString(reader, 1)
						);
						// Add throws on a duplicate file name within one locale; the catch then
						// turns it into DataAccessException.
						imageTable.Add (image.ImageFileName, image);
					}
					// Must close before the command runs again on the same connection.
					reader.Close();

					// Add all English images not present in 'locale'. Also take care of the case where
					// 'locale' is English.
					if (referenceDocument.Locale != Locale.en) {
						// Only the parameter values change; the command text and file name stay
						// the same for the second pass.
						idbLocale.Value = Locale.en;
						idbDocLocale.Value = Locale.en;
						fallBackReader = cmd.ExecuteReader();

						while (fallBackReader.Read()) {
							lastKey = QueryUtil.GetString(fallBackReader, 1);
							// Keeps the localized image when both locales have one with this name.
							if (!imageTable.ContainsKey(lastKey)) {
								image = new ReferenceDocumentImage(
									QueryUtil.GetInt(fallBackReader, 0),
									lastKey
								);
								imageTable.Add(lastKey, image);
							}
						}
					}

				}

			} catch (Exception ex) {
				// Every failure, including a duplicate key, is wrapped with the document id.
				throw new DataAccessException("Error retrieving reference document image list for Id " +
						referenceDocument.Id, ex);
			} finally {
				if (reader != null) {
					reader.Close();
				}
                if (fallBackReader != null)
                {
                    fallBackReader.Close();
                }
				if (connection != null) {
					// Runs even after a failure, so each call returns its connection.
					DbConnectionFactory.Close(connection);
				}
			}
			// Dictionary order is not guaranteed, so callers should not depend on image order.
			return imageTable.Values.ToList();
		}


		/// <summary>
		/// Retrieves the image bytes  for referenceDocumentImage
		/// </summary>
		/// <param name="referenceDocumentImage">the ReferenceDocumentImage from which the image bytes are being retrieved</param>
		/// <returns>byte array representation of the referenceImage</returns>
		public static byte[] FindReferenceDocumentImage(ReferenceDocumentImage referenceDocumentImage) {
			byte[] imageBytes = null;
			IDataReader reader = null;
			IDbConnection connection = DbConnectionFactory.Instance.GetConnection();
			try {
				using(IDbCommand cmd = connection.CreateCommand()) {
					cmd.CommandText = "SELECT image FROM reference_document_image WHERE reference_document_image_id = @imageIdName";
					cmd.CommandType = CommandType.Text;
					IDbDataParameter imageIdParameter = cmd.CreateParameter();
					imageIdParameter.ParameterName = "@imageIdName";
					// The integer id is bound as a string type.
					imageIdParameter.DbType = DbType.String;
					imageIdParameter.Direction = ParameterDirection.Input;
					imageIdParameter.Value = referenceDocumentImage.Id;
					cmd.Parameters.Add(imageIdParameter);
					DbConnectionFactory.Open(connection);
					reader = cmd.ExecuteReader();
				}
				// The reader is used after the using block has disposed the command; it stays open
				// until finally.
				if (reader.Read()) {
					imageBytes = QueryUtil.GetBinaryData(reader, 0);
				}
			} catch (Exception ex) {
				throw new DataAccessException("Error retrieving reference document image for " +
						" reference document image file " + referenceDocumentImage.ImageFileName, ex);
			} finally {
				if (reader != null) {
					reader.Close();
				}
				if (connection != null) {
					DbConnectionFactory.Close(connection);
				}
			}

			return imageBytes;
		}

		/// <summary>
		/// This method Gets the reference document image associated with this file name
		/// </summary> 
		/// <param name="fileName">the name of the file associated with the image</param> 
		/// <returns>the reference document image</returns>
		public static ReferenceDocumentImage FindReferenceDocumentImage(string fileName) {
			// Looks in English only; a translated image with this name is not searched.
			return FindReferenceDocumentImage(fileName, Locale.en);
		}

		/// <summary>
		/// This method Gets the reference document image associated with this file name
		/// </summary> 
		/// <param name="fileName">the name of the file associated with the image</param>
		/// <param name="locale">the locale of the image</param> 
		/// <returns>the reference document image</returns>
		public static ReferenceDocumentImage FindReferenceDocumentImage(string fileName, Locale locale) {
			ReferenceDocumentImage foundImage = null;
			IDataReader reader = null;
			IDbConnection connection = DbConnectionFactory.Instance.GetConnection();
			try {
				using(IDbCommand cmd = connection.CreateCommand()) {
					cmd.CommandText = "SELECT reference_document_image_id, file_name FROM reference_document_image WHERE file_name = @fileName AND locale_id = @locale";
					cmd.CommandType = CommandType.Text;

					IDbDataParameter fileNameParameter = cmd.CreateParameter();
					fileNameParameter.ParameterName = "@fileName";
					fileNameParameter.DbType = DbType.String;
					fileNameParameter.Direction = ParameterDirection.Input;
					fileNameParameter.Value = fileName;
					cmd.Parameters.Add(fileNameParameter);

					IDbDataParameter localeParameter = cmd.CreateParameter();
					localeParameter.ParameterName = "@locale";
					localeParameter.DbType = DbType.Int32;
					localeParameter.Direction = ParameterDirection.Input;
					localeParameter.Value = locale;
					cmd.Parameters.Add(localeParameter);


					DbConnectionFactory.Open(connection);
					reader = cmd.ExecuteReader();
				}
				// Only the first matching row is used; null when none exists.
				if (reader.Read()) {
					foundImage = new ReferenceDocumentImage(
						QueryUtil.GetInt(reader, 0),
						QueryUtil.GetString(reader, 1));
				}
			} catch (Exception ex) {
				throw new DataAccessException("Error retrieving reference document image for " +
						" reference document image file " + fileName, ex);
			} finally {
				if (reader != null) {
					reader.Close();
				}
				if (connection != null) {
					DbConnectionFactory.Close(connection);
				}
			}
			return foundImage;
		}

	}
}
