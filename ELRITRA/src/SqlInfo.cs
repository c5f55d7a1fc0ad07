/*
 * Reads and updates activation and update records, then downloads the setup file. bServ picks the
 * route: direct SQL queries on tbl_userinfo when true, or calls through JBLRServiceSoapClient when
 * false. Results go back through public fields rather than return values, and every failure sets
 * bRetry only when the user picks Retry in the error dialog. strActivationKey must be set before
 * the key-specific calls. GetName must run before DownloadSetup, because it fills strNameDL, which
 * names both the remote file and the local file. DownloadSetup raises Update for progress, and it
 * falls back to GetFileSize when the server gives no usable length.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Windows.Forms;
using System.Net.NetworkInformation;
using System.Net;
using LACUtilities;
using ELRITRA.DRADETIAService;

namespace ELRITRA
{
  internal class SqlInfo
  { 
    /// <summary>
    /// SOAP client shared by the SOAP branches; most of them replace it with a new instance on each
    /// call, and ServInit creates one too.
    /// </summary>
    private JBLRServiceSoapClient jesc;

    /// <summary>
    /// True routes every query through SQL, false through the SOAP client; the default is the SQL
    /// route.
    /// </summary>
    public bool bServ = true;
    /// <summary>
    /// Key used by the key-specific queries; when it is null, the SQL parameters send an empty
    /// string instead.
    /// </summary>
    public string strActivationKey;
    public string strName;
    public string strNumDays;
    public string strVersion;

    /// <summary>
    /// Name of the setup file to download, filled by GetName and used both in the FTP URI and as
    /// the local file name.
    /// </summary>
    public string strNameDL;

    /// <summary>
    /// Download progress: a percentage from 0 to 100 when the file size is known, otherwise the raw
    /// byte count.
    /// </summary>
    public long nProg;
    public string filePath = null;
    /// <summary>
    /// Set true only when the user answers Retry in an error dialog, so callers can repeat the
    /// failed call.
    /// </summary>
    public bool bRetry = false;
    /// <summary>
    /// Set by SelectStatement when the key matches no record, so callers can tell an unknown key
    /// apart from a connection failure.
    /// </summary>
    public bool bInvalidKey = false;
    /// <summary>
    /// Must not exceed ReadBuffer's length, or Stream.Read throws ArgumentException.
    /// </summary>
    int ReadBufferSize = 4096;
    byte[] ReadBuffer = new byte[4096];
    public int fileSize = 0;
    /// <summary>
    /// When true, DownloadSetup reports progress on a timer instead of by percentage, because the
    /// size is unknown.
    /// </summary>
    public bool bText = false;
    public int TransBytes = 0;
    /// <summary>
    /// Message for the Retry/Cancel dialog shown by every query method on failure.
    /// </summary>
    private string ErrorMess =
      "Unable to connect to DRADETIA Professional update server.\n" +
      "Please verify you have an active network connection with access to the internet.";

    /// <summary>
    /// Raised during DownloadSetup; handlers read nProg, TransBytes and bText to show progress.
    /// </summary>
    public event EventHandler Update;

    private delegate void PrHdl(int PC);

    /// <summary>
    /// Builds the connection without opening it, so any server error surfaces at the callers' Open,
    /// inside their own catch blocks; each caller opens and closes the connection itself.
    /// </summary>
    public SqlConnection SqlInformation()
    {
      SqlConnection myConnection = null; ;
      try
      {
        myConnection = new SqlConnection("Data Source=software.vendor.example,8080; User ID=sa; Password=YOUR_DB_PASSWORD; Initial Catalog=software_activation");
        return myConnection;
      }
      catch (SqlException e3)
      {
          BaseMessageBox.Show(e3.Message);
        return myConnection;
      }
    }

    /// <summary>
    /// Fills strName, strNumDays, strNameDL and strVersion from the record with the fixed key
    /// literal; all four are cleared first, so a failed or empty lookup leaves them null.
    /// </summary>
    public bool GetName(bool bMessage)
    {
      strName = null;
      strNumDays = null;
      strVersion = null;
      strNameDL = null;
      if (bServ)
      {
        SqlConnection myConnection;

        myConnection = SqlInformation();
        // filePath is reset here so later download code sees the updates folder under common
        // application data.
        filePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) +
                   "\\DRADETIA Professional\\LACII\\Updates";
        bRetry = false;
        if (myConnection == null)
          return false;
        SqlCommand myCommand =
          new SqlCommand(
            "SELECT ActivationKeyID, FirstName, LastName, Address1, " +
            "SoftwareVersion FROM tbl_userinfo",
            myConnection);

        try
        {
          myConnection.Open();
          SqlDataReader myReader = myCommand.ExecuteReader();
          while (myReader.Read())
          {
            // Rows are scanned on the client and the first matching key wins; if none matches, the
            // fields stay null and the method still returns true.
            if (myReader[0].ToString() == "0000.0000.0000.0000")
            {
              strName = myReader[1].ToString();
              // Columns map by SELECT position: FirstName to strName, LastName to strNumDays,
              // Address1 to strNameDL, SoftwareVersion to strVersion.
              strNumDays = myReader[2].ToString();
              strNameDL = myReader[3].ToString();
              strVersion = myReader[4].ToString();
              // Turns literal backslash-n pairs in the stored text into real line breaks, so
              // "A\\nB" shows on two lines.
              strName = strName.Replace("\\n", "\n");
              break;
            }
          }

          myReader.Close();
        }
        catch (SqlException e3)
        {
          bRetry = false;
          // With bMessage false, no dialog appears and bRetry stays false, so the caller gets a
          // silent failure.
          if (bMessage)
          {
            if (BaseMessageBox.Show(ErrorMess, "Error", MessageBoxButtons.RetryCancel) ==
              DialogResult.Retry)
              bRetry = true;
          }

          myConnection.Close();
          return false;
        }
        myConnection.Close();
      }
      else
      {
        try
        {
          jesc = new JBLRServiceSoapClient();

          DataSet ds = new DataSet();
          // The SOAP route reads columns 2, 3 and 5 of the first row of the first table; a
          // non-string cell makes the cast throw, and the catch handles that like a connection
          // failure.
          ds = jesc.GetAllInfo("0000.0000.0000.0000");

          if (ds.Tables.Count > 0)
          {
            if (ds.Tables[0].Rows.Count > 0)
            {

              strName = (string)ds.Tables[0].Rows[0][2];
              strNumDays = (string)ds.Tables[0].Rows[0][3];
              strNameDL = (string)ds.Tables[0].Rows[0][5];
              strVersion = jesc.SoftwareVersion("0000.0000.0000.0000");
              strName = strName.Replace("\\n", "\n");


            }
          }
        }
        catch (Exception e1)
        {
            // On this route the raw exception text is shown first, and the Retry dialog follows
            // whatever bMessage is.
            BaseMessageBox.Show(e1.Message);
          bRetry = false;
          if (BaseMessageBox.Show(ErrorMess, "Error", MessageBoxButtons.RetryCancel) ==
            DialogResult.Retry)
            bRetry = true;

          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Looks up the stored version for strActivationKey; if no row matches, Version stays empty and
    /// the method still returns true.
    /// </summary>
    public bool GetVersion(out string Version)
    {

      Version = "";
      if (bServ)
      {
        SqlConnection myConnection;

        myConnection = SqlInformation();
        bRetry = false;
        if (myConnection == null)
          return false;
        SqlCommand myCommand =
          new SqlCommand(
            "SELECT ActivationKeyID, SoftwareVersion FROM tbl_userinfo",
            myConnection);
        // Clears strNameDL as a side effect, so GetName must run again before a download.
        strNameDL = null;
        try
        {
          myConnection.Open();
          SqlDataReader myReader = myCommand.ExecuteReader();
          while (myReader.Read())
          {
            if (myReader[0].ToString() == strActivationKey)
            {
              Version = myReader[1].ToString();
              break;
            }
          }

          myReader.Close();
        }
        catch (SqlException e3)
        {
          bRetry = false;
          if (BaseMessageBox.Show(ErrorMess, "Error", MessageBoxButtons.RetryCancel) ==
            DialogResult.Retry)
            bRetry = true;

          myConnection.Close();
          return false;
        }
        myConnection.Close();
      }
      else
      {
        try
        {
          jesc = new JBLRServiceSoapClient();
          Version = jesc.SoftwareVersion(strActivationKey);
        }
        catch (Exception e1)
        {
          bRetry = false;
          if (BaseMessageBox.Show(ErrorMess, "Error", MessageBoxButtons.RetryCancel) ==
            DialogResult.Retry)
            bRetry = true;

          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Returns true only when the key exists; only then is bKeyUsed meaningful. An unknown key sets
    /// bInvalidKey and returns false, and a connection failure returns false with both flags false.
    /// </summary>
    public bool SelectStatement(out bool bKeyUsed)
    {
      bool ret = false;

      bKeyUsed = false;
      bInvalidKey = false;
      if (bServ)
      {
        SqlConnection myConnection = SqlInformation();
        bKeyUsed = false;
        bRetry = false;
        if (myConnection == null)
          return false;
        string query;
        query = "SELECT COUNT(*) FROM tbl_userinfo WHERE ActivationKeyID = " +
                "@ActivationKeyID";
        SqlCommand myCommand = new SqlCommand(query, myConnection);
        myCommand.Parameters.AddWithValue("@ActivationKeyID", (object)strActivationKey ?? string.Empty);

        try
        {
          myConnection.Open();
          // Two counts: the first checks that the key exists, and the second adds an IsKeyUsed = 0
          // filter. For example, a key present with IsKeyUsed = 1 gives counts 1 and then 0, so
          // bKeyUsed becomes true.
          if ((int)myCommand.ExecuteScalar() > 0)
          {
            query += " AND IsKeyUsed = 0";
            // A new command is built for the extended query, so the parameter has to be added to
            // it again.
            myCommand = new SqlCommand(query, myConnection);
            myCommand.Parameters.AddWithValue("@ActivationKeyID", (object)strActivationKey ?? string.Empty);
            if ((int)myCommand.ExecuteScalar() > 0)
              bKeyUsed = false;
            else
              bKeyUsed = true;
            ret = true;
          }
          else
            bInvalidKey = true;
        }
        catch (SqlException e3)
        {
          bRetry = false;
          if (BaseMessageBox.Show(ErrorMess, "Error", MessageBoxButtons.RetryCancel) ==
            DialogResult.Retry)
            bRetry = true;
          myConnection.Close();
          return false;
        }
        myConnection.Close();
      }
      else
      {
        try
        {
          jesc = new JBLRServiceSoapClient();
          DataSet ds = new DataSet();
          ds = jesc.GetAllInfo(strActivationKey);
          if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
          {
            // The SOAP route reads the used flag straight from column 19 of the first row as a
            // bool.
            bKeyUsed = (bool)ds.Tables[0].Rows[0][19];
            ret = true;
          }
          else
          {
            bInvalidKey = true;
          }
        }
        catch (Exception e1)
        {
          bRetry = false;
          if (BaseMessageBox.Show(ErrorMess, "Error", MessageBoxButtons.RetryCancel) ==
            DialogResult.Retry)
            bRetry = true;

          return false;
        }
      }
      return ret;
    }

    /// <summary>
    /// Writes ClientsNewVersion to the key's record; the SQL route succeeds only if a row changed,
    /// the SOAP route whenever the call does not throw.
    /// </summary>
    public bool UpdateStatement(string ClientsNewVersion)
    {
      if (bServ)
      {
        SqlConnection myConnection;

        myConnection = SqlInformation();
        bRetry = false;
        if (myConnection == null)
          return false;
        SqlCommand myCommand =
          new SqlCommand("UPDATE tbl_userinfo SET SoftwareVersion = " +
             "@SoftwareVersion" +
             " WHERE ActivationKeyID = " +
             "@ActivationKeyID"
             , myConnection);
        myCommand.Parameters.AddWithValue("@SoftwareVersion", (object)ClientsNewVersion ?? string.Empty);
        myCommand.Parameters.AddWithValue("@ActivationKeyID", (object)strActivationKey ?? string.Empty);
        int rows = 0;
        try
        {
          myConnection.Open();
          rows = myCommand.ExecuteNonQuery();

        }
        catch (SqlException e3)
        {
          bRetry = false;
          if (BaseMessageBox.Show(ErrorMess, "Error", MessageBoxButtons.RetryCancel) ==
            DialogResult.Retry)
            bRetry = true;

          myConnection.Close();
          return false;
        }
        myConnection.Close();
        // Zero rows means no record has this key, which counts as a failure even though no error
        // was raised.
        if (rows > 0)
          return true;
        else
          return false;

      }
      else
      {
        try
        {
          jesc = new JBLRServiceSoapClient();
          jesc.UpdateSoftwareVersion(strActivationKey, ClientsNewVersion);

        }
        catch (Exception e1)
        {
          bRetry = false;
          if (BaseMessageBox.Show(ErrorMess, "Error", MessageBoxButtons.RetryCancel) ==
            DialogResult.Retry)
            bRetry = true;

          return false;
        }
      }
      return true;
    }


    /// <summary>
    /// Opens and closes a connection once, just to show the SQL error message if the server cannot
    /// be reached.
    /// </summary>
    public void Test()
    {
      SqlConnection myConnection = SqlInformation();
      try
      {
        myConnection.Open();
      }
        catch (SqlException e3)
        {
            BaseMessageBox.Show(e3.Message);
        }
        myConnection.Close();
    }

    /// <summary>
    /// Marks the key as used; the SQL route reports success only when at least one row was updated.
    /// </summary>
    public bool UpdateActivationStatement()
    {
      bool ret = false;

      if (bServ)
      {
        SqlConnection myConnection = SqlInformation();
        bRetry = false;
        if (myConnection == null)
          return false;
        string query;

        query = "UPDATE tbl_userinfo SET IsKeyUsed = 1" +
          " WHERE ActivationKeyID = " +
           "@ActivationKeyID";

        SqlCommand myCommand = new SqlCommand(query, myConnection);
        myCommand.Parameters.AddWithValue("@ActivationKeyID", (object)strActivationKey ?? string.Empty);

        try
        {
          myConnection.Open();
          if (myCommand.ExecuteNonQuery() > 0)
            ret = true;
          else
            ret = false;
        }
        catch (SqlException e3)
        {
          bRetry = false;
          if (BaseMessageBox.Show(ErrorMess, "Error", MessageBoxButtons.RetryCancel) ==
            DialogResult.Retry)
            bRetry = true;

          myConnection.Close();
          return false;
        }
        myConnection.Close();
      }
      else
      {
        try
        {
          // A local client shadows the jesc field here, so the field is left unchanged, and any
          // call that does not throw counts as success.
          JBLRServiceSoapClient jesc = new JBLRServiceSoapClient();
          jesc.CheckKey(strActivationKey);
          ret = true;
        }
        catch (Exception e3)
        {
          bRetry = false;
          if (BaseMessageBox.Show(ErrorMess, "Error", MessageBoxButtons.RetryCancel) ==
            DialogResult.Retry)
            bRetry = true;

          return false;
        }
      }
      return ret;
    }

    /// <summary>
    /// Checks only that some network interface is up, not that the server can be reached, so a true
    /// result can still be followed by query failures.
    /// </summary>
    public bool ConnectionExists(bool bMessage)
    {

      string strMessage = "No Internet connection was found.\n" +
              "Please verify you have an active network connection with " +
              "access to the Internet";

      try
      {
        if (NetworkInterface.GetIsNetworkAvailable() == false)
        {
          if (bMessage)
              BaseMessageBox.Show(strMessage);
          return false; // no connection, return a falsy value
        }

        // the network is okay - there may still be problems,
        // but it's unlikely
      }
      catch
      {
        if (bMessage)
            BaseMessageBox.Show (strMessage);
        return false;
      }
      return true;
    }



    /// <summary>
    /// Downloads strNameDL over FTP into the updates folder, streaming it in 4096-byte chunks and
    /// raising Update for progress; returns false after showing a Retry/Cancel dialog on any
    /// exception.
    /// </summary>
    public bool DownloadSetup()
    {
      string ftpHost = Properties.Settings.Default.FtpHost;
      string ftpUser = Properties.Settings.Default.FtpUser;
      string ftpPass = Properties.Settings.Default.FtpPassword;

      filePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) +
                                                      "\\DRADETIA Professional\\LACII\\Updates";
      fileSize = 0;
      FileStream writeStream = null;
      FtpWebResponse response = null;
      Stream downloadStream = null;
      bRetry = false;
      try
      {
        // If strNameDL is null, the URI ends at the host; GetName must fill it first.
        Uri fullUri = new Uri("ftp://" + ftpHost + "/" + strNameDL);
        Directory.CreateDirectory(filePath);

        // GetDownloadPath keeps the target inside the updates folder, and FileMode.Create
        // overwrites any earlier copy.
        writeStream =
        new System.IO.FileStream(GetDownloadPath(filePath, strNameDL),
                                 System.IO.FileMode.Create);
        FtpWebRequest request = (FtpWebRequest)System.Net.WebRequest.Create(fullUri);
        request.Method = System.Net.WebRequestMethods.Ftp.DownloadFile;
        request.UseBinary = true;

        request.Credentials = new NetworkCredential(ftpUser, ftpPass);

        response = (FtpWebResponse)request.GetResponse();
        downloadStream = response.GetResponseStream();

        // If Content-Length is missing or cannot be parsed, GetFileSize looks the size up from the
        // backend; it also resets bRetry and filePath.
        if (!int.TryParse(response.Headers["Content-Length"], out fileSize))
        {
          GetFileSize();
        }
        DateTime dt = DateTime.Now;

        // With no size known, the first Update fires once half a second has passed and later ones
        // every 0.2 seconds while data flows.
        if (fileSize == 0)
        {
          bText = true;
          dt = dt.AddSeconds(0.5); //add delay
          if (Update != null)
            Update(this, new EventArgs());
        }
        int bytesRead = downloadStream.Read(ReadBuffer, 0, ReadBufferSize);
        TransBytes = 0;
        long nn = 0;

        while (bytesRead > 0)
        {
          writeStream.Write(ReadBuffer, 0, bytesRead);
          bytesRead = downloadStream.Read(ReadBuffer, 0, ReadBufferSize);
          TransBytes += bytesRead;
          if (bText == true)
          {
            if (DateTime.Now > dt)
            {
              if (Update != null)
                Update (this, new EventArgs());
              dt = dt.AddSeconds(0.2);
            }
          }
          else
          {
            if (fileSize > 0)
            {
              // Multiplying as long avoids int overflow for files over about 21 MB. Example: 2048
              // of 8192 bytes gives nProg 25.
              nProg = (long)TransBytes * 100 / fileSize;
            }
            else
              nProg = TransBytes;
            // Fires Update only when nProg crosses a new multiple of 5; for example, going from 24
            // to 25 makes nProg/5 equal 5, which is greater than nn = 4.
            if ((nProg / 5) > nn)
            {
              if (Update != null)
                Update (this, new EventArgs());
              nn = nProg / 5;
            }

          }

        }
        // Progress is forced to 100 on completion, and one last Update is raised, so listeners
        // always see the end.
        if (fileSize > 0)
          nProg = 100;

        if (Update != null)
          Update(this, new EventArgs());

        downloadStream.Close();
        writeStream.Close();
        response.Close();

      }
      catch (Exception e3)
      {
        // Any exception lands here, including a path rejected by GetDownloadPath; Retry sets
        // bRetry, and the streams are closed before returning false.
        if (BaseMessageBox.Show("LAC II was unable to download the new installation file." +
          "\n\nPlease verify your internet connection is active and " +
          "select RETRY.\n\nIf the software is still unable to " +
          "automatically download the update file\nthen select " +
          "CANCEL, and visit www.vendor.example/LAC to download the latest " +
          "version\nusing the link \"Download latest version – Previously Registered " +
            "Users\"",
            "Error", MessageBoxButtons.RetryCancel) ==
          DialogResult.Retry)
          bRetry = true;

        if (downloadStream != null)
          downloadStream.Close();
        if (writeStream != null)
          writeStream.Close();
        if (response != null)
          response.Close();


        return false;
      }
      return true;
    }

 
    public SqlInfo()
    {

    }

    /// <summary>
    /// Normalizes the base folder to end in exactly one separator, so a sibling folder such as
    /// UpdatesOld cannot pass the prefix test. A name like "..\\x.exe", or a rooted name outside
    /// the folder, resolves outside it and throws IOException.
    /// </summary>
    private static string GetDownloadPath(string baseDir, string fileName)
    {
      string root = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) +
                    Path.DirectorySeparatorChar;
      string full = Path.GetFullPath(Path.Combine(root, fileName));
      if (!full.StartsWith(root, StringComparison.OrdinalIgnoreCase))
        throw new IOException("Invalid setup file name.");
      return full;
    }

    /// <summary>
    /// Sets fileSize from the fixed-key record: the Address2 column on the SQL route, column 6 on
    /// the SOAP route. Failures leave fileSize at 0 without a dialog, which puts DownloadSetup into
    /// timed progress mode.
    /// </summary>
    private void GetFileSize()
    {
      fileSize = 0;

      bRetry = false;
      filePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) +
                 "\\DRADETIA Professional\\LACII\\Updates";
      if (bServ)
      {
        SqlConnection myConnection;

        myConnection = SqlInformation();
        if (myConnection == null)
          return;
        SqlCommand myCommand =
          new SqlCommand(
            "SELECT ActivationKeyID, Address2 FROM tbl_userinfo",
            myConnection);

        try
        {
          myConnection.Open();
          SqlDataReader myReader = myCommand.ExecuteReader();
          while (myReader.Read())
          {
            if (myReader[0].ToString() == "0000.0000.0000.0000")
            {
              fileSize = Local.parseInt(myReader[1].ToString());
              break;
            }
          }

          myReader.Close();
        }
        catch (SqlException e3)
        {
          bRetry = false;
          myConnection.Close();
          return;
        }
        myConnection.Close();
      }
      else
      {
        try
        {
          jesc = new JBLRServiceSoapClient();

          DataSet ds = new DataSet();
          ds = jesc.GetAllInfo("0000.0000.0000.0000");

          if (ds.Tables.Count > 0)
          {
            if (ds.Tables[0].Rows.Count > 0)
            {

              fileSize = Local.parseInt((string)ds.Tables[0].Rows[0][6]);
            }
          }
        }
        catch (Exception e1)
        {
          return;
        }
      }
    }
    /// <summary>
    /// Creates the shared SOAP client ahead of time; the query methods mostly create their own
    /// anyway.
    /// </summary>
    public void ServInit()
    {
      jesc = new JBLRServiceSoapClient();
    }

  }

}
