/*
 * Persists a device ID, an ID string and a set of login-session strings as small binary files
 * under Unity's persistent data path, in a Weldaren/data subfolder. Each save method builds the
 * same nested path, creates both folders through MakeDirecory, creates or truncates its .dat file
 * and writes length-prefixed strings with BinaryWriter. Each load method first checks that both
 * folders and the file exist, then reads the fields back in the order they were written. Errors
 * during save or load are logged through DebugTool and swallowed, so callers get an empty or
 * unchanged value instead of an exception. LogoutSession deletes the session file, and
 * IsLoginSession reports only whether that file exists.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using UnityEngine;



/// <summary>
/// Weldaren用データ保存処理クラス
/// </summary>
public class WeldarenDataFile
{
/// <summary>
/// Cache
/// </summary>
    private const int MAX_IMAGE_FILE_CACHE = 100;
    /// <summary>
    /// Top folder under the persistent data path; DATA_DIRECTORY_NAME nests one level below it,
    /// giving &lt;persistentDataPath&gt;/Weldaren/data/ for the files named below.
    /// </summary>
    private const string MAIN_DIRECTORY_NAME = "Weldaren";
    private const string DATA_DIRECTORY_NAME = "data";
    private const string IMAGE_DIRECTORY_NAME = "image";
    /// <summary>
    /// Extension appended to each file name below, e.g. device_id becomes device_id.dat.
    /// </summary>
    private const string FILE_EXT = ".dat";
    private const string PATH_DEVICE_ID  = "device_id" + FILE_EXT;
    private const string PATH_COGID  = "cogid" + FILE_EXT;
    private const string PATH_LOGIN_SESSION  = "login_session" + FILE_EXT;

    /// <summary>
    /// 書き込み処理(reflection渡し用)
    /// </summary>
    private static void FileWrite(BinaryWriter writer, FieldInfo fieldInfo, object obj)
    {
        // Dispatches on the field's declared type: long and string go straight to the writer,
        // DateTime is first passed through WeldarenTime.ChangeToWeldarenDate, and a field of any
        // other type writes nothing. A reader of the same layout should therefore expect no bytes
        // for such a field. If obj's runtime type does not match the declared type, the cast
        // throws InvalidCastException.
        if(fieldInfo.FieldType == typeof(long)){
            writer.Write((long)obj);
        }else if(fieldInfo.FieldType == typeof(string)){
            writer.Write((string)obj);
        }else if(fieldInfo.FieldType == typeof(DateTime)){
            writer.Write(WeldarenTime.ChangeToWeldarenDate((DateTime)obj));
        }
    }

    #region public
    /// <summary>
    /// 初期設定
    /// </summary>
    public WeldarenDataFile()
    {
    }

    /// <summary>
    /// Creates the folder only when it is missing; Directory.CreateDirectory also creates any
    /// missing parents. Failures are rethrown, and each caller in this class makes this call inside
    /// a try block that logs them.
    /// </summary>
    public static void MakeDirecory(string path)
    {
        try{
            if(!Directory.Exists(path)) {
                Directory.CreateDirectory(path);
            }
        }catch(Exception e){
            throw e;
        }
    }

    private static string GetDataPath(){
        // Unity's per-application writable folder; every path in this class is built from it with
        // '/' separators.
        return Application.persistentDataPath;
    }
//---------------------------------------------
//---------------------------------------------
//
// save/load data
//
//---------------------------------------------
//---------------------------------------------

    /// <summary>
    /// Save登録デバイスID
    /// </summary>
    /// <param name="device_id">デバイスID</param>
    public static void SaveDeviceId( string device_id )
    {
        // The same paths are rebuilt in every method. For example, a data path of P gives
        // P/Weldaren, then P/Weldaren/data, then P/Weldaren/data/device_id.dat.
        string DIRECTORY_PATH = string.Format("{0}/{1}", GetDataPath(), MAIN_DIRECTORY_NAME );
        string FILE_PATH = string.Format("{0}/{1}", DIRECTORY_PATH, DATA_DIRECTORY_NAME );
        string DEVICE_ID_PATH = string.Format("{0}/{1}", FILE_PATH, PATH_DEVICE_ID);
        FileStream  stream = null;
        BinaryWriter  writer = null;

        try {
            // Both folders must exist before the file is opened, because FileMode.Create does not
            // create missing directories.
            MakeDirecory(DIRECTORY_PATH);
            MakeDirecory(FILE_PATH);

            // FileMode.Create truncates an existing file, so each save replaces the previous
            // device ID rather than appending to it.
            stream = new FileStream(DEVICE_ID_PATH, FileMode.Create, FileAccess.ReadWrite);
            writer = new BinaryWriter(stream);
            // device_idの保存
            stream.Seek(0, SeekOrigin.Begin);
            // BinaryWriter stores the string as a length prefix followed by UTF-8 bytes, which
            // LoadDeviceId reads back with ReadString. A null device_id throws here; the exception
            // is logged, and the already-truncated file is left empty.
            writer.Write(device_id);
            writer.Close();
            stream.Close();
        }
        catch( Exception e ){
            // Either object may still be null if the exception came before it was constructed.
            if( null != writer ){ writer.Close(); }
            if( null != stream ){ stream.Close(); }
            DebugTool.Log( string.Empty + e.Message );
        }
    }

    /// <summary>
    /// Load
    /// </summary>
    /// <return>デバイスID</return>
    public static string LoadDeviceId()
    {
        string DIRECTORY_PATH = string.Format("{0}/{1}", GetDataPath(), MAIN_DIRECTORY_NAME );
        string FILE_PATH = string.Format("{0}/{1}", DIRECTORY_PATH, DATA_DIRECTORY_NAME );
        string DEVICE_ID_PATH = string.Format("{0}/{1}", FILE_PATH, PATH_DEVICE_ID);
        FileStream stream = null;
        BinaryReader reader = null;
        string device_id = string.Empty;

        try {
            // A missing folder or file is not treated as an error: the method returns an empty
            // string, the same value returned after a read failure.
            if( !Directory.Exists(DIRECTORY_PATH) ||
                !Directory.Exists(FILE_PATH) ||
                !File.Exists(DEVICE_ID_PATH)
            )
            {
                return device_id;
            }
            stream = new FileStream (DEVICE_ID_PATH, FileMode.Open, FileAccess.ReadWrite);
            reader = new BinaryReader (stream);

            // device_idの取得
            stream.Seek(0, SeekOrigin.Begin);
            // Reads one length-prefixed string. An empty or truncated file throws
            // EndOfStreamException, which the catch logs, and the method still returns
            // string.Empty because device_id was never assigned.
            device_id = reader.ReadString();
            DebugTool.Log("--- " + DEVICE_ID_PATH);
            DebugTool.Log("device_id:" +device_id);

            reader.Close();
            stream.Close();
        }
        catch( Exception e ){
            if( null != reader ){ reader.Close(); }
            if( null != stream ){ stream.Close(); }
            DebugTool.Log( string.Empty + e.Message );
        }
        return device_id;
    }

    /// <summary>
    /// Save保存Idの保存
    /// </summary>
    /// <param name="cog_id">保存するID</param>
    public static void SaveCogId(string cog_id)
    {
        // Flag stored ahead of the ID; LoadCogId reads it first and keeps the ID only when it is
        // true.
        bool bReturn = true;
        string DIRECTORY_PATH = string.Format("{0}/{1}", GetDataPath(), MAIN_DIRECTORY_NAME );
        string FILE_PATH = string.Format("{0}/{1}", DIRECTORY_PATH, DATA_DIRECTORY_NAME );
        string COG_ID_PATH = string.Format("{0}/{1}", FILE_PATH, PATH_COGID);


        FileStream stream = null;
        BinaryWriter writer = null;

        try {
            MakeDirecory(DIRECTORY_PATH);
            MakeDirecory(FILE_PATH);

            stream = new FileStream(COG_ID_PATH, FileMode.Create, FileAccess.ReadWrite);
            writer = new BinaryWriter(stream);

            // bReturn保存
            stream.Seek(0, SeekOrigin.Begin);
            // File layout is one boolean byte followed by a length-prefixed string, and LoadCogId
            // reads them in that same order.
            writer.Write(bReturn);

            //cog_id保存
            if( bReturn == true )
            {
                writer.Write(cog_id);
            }
            else
            {
                writer.Write(string.Empty);
            }
            writer.Close();
            stream.Close();
        }
        catch( Exception e ){
            if( null != writer ){ writer.Close(); }
            if( null != stream ){ stream.Close(); }
            DebugTool.Log( string.Empty + e.Message );
        }
    }

    /// <summary>
    /// Load
    /// </summary>
    /// <param name="cog_id">読み込んだ時の出力Cog_id</param>
    public static void LoadCogId(ref string cog_id)
    {
        bool bReturn = true;
        string DIRECTORY_PATH = string.Format("{0}/{1}", GetDataPath(), MAIN_DIRECTORY_NAME );
        string FILE_PATH = string.Format("{0}/{1}", DIRECTORY_PATH, DATA_DIRECTORY_NAME );
        string COG_ID_PATH = string.Format("{0}/{1}", FILE_PATH, PATH_COGID);
        FileStream stream = null;
        BinaryReader reader = null;

        try {
            if( !Directory.Exists(DIRECTORY_PATH) ||
                !Directory.Exists(FILE_PATH) ||
                !File.Exists(COG_ID_PATH)
            )
            {
                bReturn = true;
                // With no saved file, the ref argument is reset to empty, overwriting whatever
                // value the caller passed in.
                cog_id = string.Empty;
                return;
            }
            stream = new FileStream (COG_ID_PATH, FileMode.Open, FileAccess.ReadWrite);
            reader = new BinaryReader (stream);

            //bReturnの取得
            stream.Seek(0, SeekOrigin.Begin);
            // Both fields are read before the flag is tested, so reading follows the exact layout
            // written by SaveCogId.
            bool bRet = reader.ReadBoolean();
            string work = reader.ReadString();
            DebugTool.Log("--- " + COG_ID_PATH);

            bReturn = bRet;
            if( bReturn == true )
            {
                cog_id = work;
            }
            else
            {
                cog_id = string.Empty;
            }
            reader.Close ();
            stream.Close ();
        }
        catch( Exception e ){
            if( null != reader ){ reader.Close(); }
            if( null != stream ){ stream.Close(); }
            // Any read failure, such as a file shorter than the layout, also leaves cog_id empty
            // rather than keeping the caller's original value.
            bReturn = true;
            cog_id = string.Empty;
            DebugTool.Log( string.Empty + e.Message );
        }
    }

    /// <summary>
    /// Login Sessionの出力
    /// </summary>
    /// <param name="sessionData">File Output用のデータ</params>
    public static void SaveLoginSession( IDictionary<string,string> sessionData )
    {
        string DIRECTORY_PATH  = string.Format("{0}/{1}", GetDataPath(), MAIN_DIRECTORY_NAME );
        string FILE_PATH       = string.Format("{0}/{1}", DIRECTORY_PATH, DATA_DIRECTORY_NAME );
        string SESSION_PATH    = string.Format("{0}/{1}", FILE_PATH,      PATH_LOGIN_SESSION );
        FileStream           stream = null;
        BinaryWriter           writer = null;
        DebugTool.Log("WeldarenDataFile.SaveLoginSession SaveStart!!!");
        DebugTool.Log("WeldarenDataFile.SaveLoginSession file_path=["+SESSION_PATH+"]");
        try {
            MakeDirecory(DIRECTORY_PATH);
            MakeDirecory(FILE_PATH);

            stream = new FileStream(SESSION_PATH, FileMode.Create, FileAccess.ReadWrite);
            writer = new BinaryWriter(stream);

            stream.Seek(0, SeekOrigin.Begin);

            DebugTool.Log("WeldarenDataFile.SaveLoginSession common_key=[***]");
            // Only unique_id and nickname are logged in clear; the three key values are shown as
            // ***. These lookups already run after the file has been truncated, so a missing key
            // throws here and leaves an empty file behind.
            DebugTool.Log("WeldarenDataFile.SaveLoginSession unique_id =["+sessionData["unique_id"] +"]");
            DebugTool.Log("WeldarenDataFile.SaveLoginSession nickname  =["+sessionData["nickname"]  +"]");
            DebugTool.Log("WeldarenDataFile.SaveLoginSession ca_key    =[***]");
            DebugTool.Log("WeldarenDataFile.SaveLoginSession cog_key   =[***]");
            // The five strings are written in a fixed order that LoadLoginSession reads back by
            // position, so any added or reordered key has to change in both methods.
            writer.Write( sessionData["common_key"] );
            writer.Write( sessionData["unique_id" ] );
            writer.Write( sessionData["nickname"  ] );
            writer.Write( sessionData["ca_key"    ] );
            writer.Write( sessionData["cog_key"   ] );

            writer.Close ();
            stream.Close ();
        }
        catch( Exception e ){
            if( null != writer ){ writer.Close(); }
            if( null != stream ){ stream.Close(); }
            DebugTool.Log( string.Empty + e.Message );
        }
        DebugTool.Log("WeldarenDataFile.SaveLoginSession SaveEnd!!!");
    }

    /// <summary>
    /// Login Sessionの入力
    /// IDictionaryの参照先クラスは変更せず、参照先の中身を入れ替える
    /// </summary>
    /// <param name="sessionData">File Input用のデータ</params>
    public static void LoadLoginSession( IDictionary<string,string> sessionData )
    {
        // A null dictionary is ignored, because results are written into the caller's own instance
        // rather than a new one.
        if( sessionData == null )
        {
            return;
        }
        string DIRECTORY_PATH  = string.Format("{0}/{1}", GetDataPath(), MAIN_DIRECTORY_NAME );
        string FILE_PATH       = string.Format("{0}/{1}", DIRECTORY_PATH, DATA_DIRECTORY_NAME );
        string SESSION_PATH    = string.Format("{0}/{1}", FILE_PATH,      PATH_LOGIN_SESSION );
        FileStream           stream = null;
        BinaryReader           reader = null;

        try {
            if( !Directory.Exists(DIRECTORY_PATH) ||
                !Directory.Exists(FILE_PATH)      ||
                !File.Exists(SESSION_PATH)
            )
            {
                // Without a saved session, the dictionary is left untouched.
                return;
            }
            stream = new FileStream (SESSION_PATH, FileMode.Open, FileAccess.ReadWrite);
            reader = new BinaryReader (stream);

            stream.Seek(0, SeekOrigin.Begin);
            DebugTool.Log("WeldarenDataFile.LoadLoginSession Start!!!!");

            // Each ReadString overwrites or adds one key in the caller's dictionary. If the file
            // ends early, keys read before the failure keep their new values and the remaining
            // keys keep their old ones.
            sessionData["common_key"] = reader.ReadString();
            DebugTool.Log("WeldarenDataFile.LoadLoginSession 1!!!!");
            sessionData["unique_id" ] = reader.ReadString();
            DebugTool.Log("WeldarenDataFile.LoadLoginSession 2!!!!");
            sessionData["nickname"  ] = reader.ReadString();
            DebugTool.Log("WeldarenDataFile.LoadLoginSession 3!!!!");
            sessionData["ca_key"    ] = reader.ReadString();
            DebugTool.Log("WeldarenDataFile.LoadLoginSession 4!!!!");
            sessionData["cog_key"   ] = reader.ReadString();
            DebugTool.Log("WeldarenDataFile.LoadLoginSession 5!!!!");

            DebugTool.Log("WeldarenDataFile.LoadLoginSession common_key=[***]");
            DebugTool.Log("WeldarenDataFile.LoadLoginSession unique_id =["+sessionData["unique_id"] +"]");
            DebugTool.Log("WeldarenDataFile.LoadLoginSession nickname  =["+sessionData["nickname"]  +"]");
            DebugTool.Log("WeldarenDataFile.LoadLoginSession ca_key    =[***]");
            DebugTool.Log("WeldarenDataFile.LoadLoginSession cog_key   =[***]");

            DebugTool.Log("WeldarenDataFile.LoadLoginSession End!!!!");
            reader.Close ();
            stream.Close ();
        }
        catch( Exception e ){
            DebugTool.Log("WeldarenDataFile.LoadLoginSession Exception!!!!");
            if( null != reader ){ reader.Close(); }
            if( null != stream ){ stream.Close(); }
            DebugTool.Log( string.Empty + e.Message );
        }
    }

    /// <summary>
    /// Logging out deletes only the session file; the device ID and cog ID files stay in place.
    /// </summary>
    public static void LogoutSession(){
        string DIRECTORY_PATH  = string.Format("{0}/{1}", GetDataPath(), MAIN_DIRECTORY_NAME );
        string FILE_PATH       = string.Format("{0}/{1}", DIRECTORY_PATH, DATA_DIRECTORY_NAME );
        string SESSION_PATH    = string.Format("{0}/{1}", FILE_PATH,      PATH_LOGIN_SESSION );

        try{
            if( !Directory.Exists(DIRECTORY_PATH) ||
                !Directory.Exists(FILE_PATH)      ||
                !File.Exists(SESSION_PATH)
            )
            {
                return;
            }
            // A failed delete is logged and swallowed, so the session file can still exist after
            // this call returns.
            File.Delete(SESSION_PATH);
        }catch( Exception e ){
            DebugTool.Log( string.Empty + e.Message );
        }
    }

    /// <summary>
    /// Checks existence only, so an empty or corrupt session file still returns true even though
    /// LoadLoginSession may then fail to read it.
    /// </summary>
    public static bool IsLoginSession(){
        string DIRECTORY_PATH  = string.Format("{0}/{1}", GetDataPath(), MAIN_DIRECTORY_NAME );
        string FILE_PATH       = string.Format("{0}/{1}", DIRECTORY_PATH, DATA_DIRECTORY_NAME );
        string SESSION_PATH    = string.Format("{0}/{1}", FILE_PATH,      PATH_LOGIN_SESSION );

        if( !Directory.Exists(DIRECTORY_PATH) ||
            !Directory.Exists(FILE_PATH)      ||
            !File.Exists(SESSION_PATH)
        )
        {
            return false;
        }
        return true;
    }


    #endregion
}
