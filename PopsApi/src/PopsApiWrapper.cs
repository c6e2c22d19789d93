/*
 * Wraps the native pops_api library through P/Invoke, exposing its account, storage, inventory,
 * achievement, social and telemetry services as Begin/End pairs. A Begin method registers a
 * PopsApiAsyncResult with PushTask and passes the returned integer id to native code as user data.
 * The matching static callback reclaims it with PopTask, converts native structs into managed
 * objects or an ApplicationException, stores that as Result and calls SetCompleted, and the End
 * method rethrows or casts it. Result callbacks are delivered from POPS_RunCallbacks, reached
 * through Update or a 100 ms one-shot timer. POPS_Initialize must precede every other native call,
 * and Dispose stops the timer before POPS_Shutdown.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Timers;
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Linq;
using AOT;

namespace PopsApi
{
  /// <summary>
  /// One instance owns one native context in ctx. The task table, the task counter, the open-file
  /// table and the external logger are static, so every instance shares them. Task ids stay unique
  /// across instances because a single counter issues all of them.
  /// </summary>
  public class PopsApiWrapper : IDisposable
  {
    /// <summary>
    /// Element sizes are computed once and used to step through native arrays by index.
    /// </summary>
    private static int POPS_SFeedItemSize = Marshal.SizeOf(typeof(POPS_SFeedItem64));
    /// <summary>
    /// Keys are the unmanaged blocks allocated in FileOpenImpl, which serve as the opaque FILE-like
    /// handles given to native code. Static, because the file callbacks are static.
    /// </summary>
    private static Dictionary<IntPtr, FileStream> openFiles = new Dictionary<IntPtr, FileStream>();
    /// <summary>
    /// Step between consecutive POPS_SFileEntry records in the array that
    /// FileStorageListCallbackImpl walks. On a 64-bit process it is 32 bytes: three string pointers
    /// and one UInt64.
    /// </summary>
    private static int POPS_SFileEntrySize = Marshal.SizeOf(typeof(POPS_SFileEntry));
    /// <summary>
    /// Marshalled size of one update record, an int followed by a pointer. On a 64-bit process the
    /// int is padded to 8 bytes, which gives 16.
    /// </summary>
    private static int POPS_SIndexingUpdateEntrySize = Marshal.SizeOf(typeof(POPS_IndexingPropertyUpdate));
    /// <summary>
    /// Marshalled size of one key-value pair record, including alignment padding. On a 64-bit
    /// process it comes to 40 bytes, because the int and the trailing byte are each padded out to
    /// 8.
    /// </summary>
    private static int POPS_SIndexingKeyValuePairSize = Marshal.SizeOf(typeof(POPS_SIndexingKeyValuePair64));

    #region StructDefinition
    /// <summary>
    /// Six 256-byte name fields, a logger function pointer, user data and flag bytes, in the exact
    /// order the native library expects. Reordering or resizing any field changes the layout
    /// POPS_Initialize reads.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    struct POPS_SConfig
    {
      /// <summary>
      /// Each name field is a 256-byte inline buffer, so the six of them take 1536 bytes at the
      /// front of the struct. The arrays assigned to them come from makeArray and are either
      /// exactly that length or null.
      /// </summary>
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = PopsApiWrapper.POPS_MAX_NAME)]
      public Byte[] _GameName;

      [MarshalAs(UnmanagedType.ByValArray, SizeConst = PopsApiWrapper.POPS_MAX_NAME)]
      public Byte[] _GameVersion;

      [MarshalAs(UnmanagedType.ByValArray, SizeConst = PopsApiWrapper.POPS_MAX_NAME)]
      public Byte[] _UserName;

      [MarshalAs(UnmanagedType.ByValArray, SizeConst = PopsApiWrapper.POPS_MAX_NAME)]
      public Byte[] _Password;

      [MarshalAs(UnmanagedType.ByValArray, SizeConst = PopsApiWrapper.POPS_MAX_NAME)]
      public Byte[] _Universe;

      [MarshalAs(UnmanagedType.ByValArray, SizeConst = PopsApiWrapper.POPS_MAX_NAME)]
      public Byte[] _UniverseID;

      /// <summary>
      /// Marshalled as a function pointer while POPS_Initialize runs. The delegate object itself is
      /// kept reachable by the ilc field, not by this struct.
      /// </summary>
      public InternalLogCallback logger;

      /// <summary>
      /// The constructor sets this to IntPtr.Zero, so native log calls hand that value back as
      /// userData.
      /// </summary>
      public IntPtr _pUserData;

      /// <summary>
      /// A Byte rather than a bool, so the field takes exactly one byte, as the native flag does.
      /// </summary>
      public Byte _SandboxEnabled;

      public Byte _TelemetryEnabled;

      /// <summary>
      /// Sequential layout aligns this int to a four-byte boundary, so two padding bytes sit
      /// between the two flag bytes above and this field.
      /// </summary>
      public int _RetryAttempts;

      /// <summary>
      /// The last two flags come after the int. Any layout change here must mirror the native
      /// struct exactly, or every later field is read at the wrong offset.
      /// </summary>
      public Byte _TestmodeEnabled;

      public Byte _AnonymousEnabled;

    }
    #endregion StructDefinition

    #region Constructor
    /// <summary>
    /// userName and password default to null, which makeArray turns into null buffers. universe and
    /// universeId default to the literal None. logFunction is written to the static logger, so it
    /// replaces the logger of every existing instance, even when it is null.
    /// </summary>
    public PopsApiWrapper(string gameName, string gameVersion, string userName = null, string password = null, string universe = "None", 
      string universeId = "None", bool sandboxMode = false, bool sendTelemetry = true, bool runUpdateThread = true,
      LogCallback logFunction = null, int retryAttempts = 3, bool testModeEnabled = false, bool anonymousEnabled = false)
    {
      // Every native callback is kept in an instance field so the delegate stays reachable for as
      // long as the native library may call it. A delegate that only lived in a local would be
      // eligible for collection once this constructor returns, leaving the native side holding a
      // dangling function pointer.
      _FeedCallback = FeedCallbackImpl;
      _AccountCreateCallback = AccountCreateCallbackImpl;
      _AccountLoginCallback = AccountLoginCallbackImpl;
      _AccountIsOnlineCallback = AccountIsOnlineCallbackImpl;
      _AccountConnectCallback = AccountConnectCallbackImpl;
      _AccountGetDetailsCallback = AccountGetDetailsImpl;
      _AccountResetPasswordCallback = AccountResetPasswordImpl;
      _AccountConnectionsCallback = AccountConnectionsImpl;
      _InvalidateLoginTokenCallback = InvalidateLoginTokenCallbackImpl;
      _AchievementsSendCallback = AchievementsSendCallbackImpl;
      _AchievementsStoreToDiskCallback = AchievementsStoreToDiskCallbackImpl;
      _AchievementsGetCallback = AchievementsGetCallbackImpl;
      _AchievementsListCallback = AchievementsListCallbackImpl;
      _IndexingCreateCallback = IndexingCreateCallbackImpl;
      _IndexingUpdateCallback = IndexingUpdateCallbackImpl;
      _IndexingDeleteCallback = IndexingDeleteCallbackImpl;
      _FetchLegalDocumentCallback = FetchLegalDocumentImpl;
      _FileStorageSaveCallback = FileStorageSaveCallbackImpl;
      _FileStorageUploadCallback = FileStorageUploadCallbackImpl;
      _FileStorageListCallback = FileStorageListCallbackImpl;
      _FileStorageReadCallback = FileStorageReadCallbackImpl;
      _FileStorageDownloadCallback = FileStorageDownloadCallbackImpl;
      _FileStorageDeleteCallback = FileStorageDeleteCallbackImpl;
      _GameProfileRetrieveCallback = GameProfileRetrieveCallbackImpl;
      // Game and social profile retrieval share one implementation and one delegate type, so a
      // social profile also completes with a GameProfile object.
      _SocialProfileRetrieveCallback = GameProfileRetrieveCallbackImpl;
      _GameProfileCallback = GameProfileCallbackImpl;
      // The plain game and social profile callbacks are paired the same way, and both complete
      // with true.
      _SocialProfileCallback = GameProfileCallbackImpl;
      _InventoryListCallback = InventoryListCallbackImpl;
      _InventoryOwnedProductsCallback = InventoryOwnedProductsCallbackImpl;
      _InventoryDownloadsCallback = InventoryDownloadsCallbackImpl;
      _InventoryGetDownloadUrlCallback = InventoryGetDownloadUrlCallbackImpl;
      _KVStorageCallback = KVStorageCallbackImpl;
      // The key-value read callback points at StorageReadCallbackImpl, which yields
      // StorageReadEntry arrays rather than a bool.
      _KVStorageReadCallback = StorageReadCallbackImpl;
      _AppStatsCallback = AppStatsCallbackImpl;
      _AppStatsGetCallback = AppStatsGetCallbackImpl;
      _GetAppChildrenCallback = GetAppChildrenCallbackImpl;
      _NewsletterCallback = NewsletterCallbackImpl;

      // Of these account callbacks, add credentials, add email and update details complete with
      // true. Merge shadow completes with a string, and merge status with an
      // AccountGetMergeStatusResult.
      _AccountAddCredentialsCallback = AccountAddCredentialsCallbackImpl;
      _AccountAddEmailCallback = AccountAddEmailCallbackImpl;
      _AccountUpdateDetailsCallback = AccountUpdateDetailsCallbackImpl;
      _AccountMergeShadowCallback = AccountMergeShadowCallbackImpl;
      _AccountGetMergeStatusCallback = AccountGetMergeStatusCallbackImpl;

      // Social callbacks for friend changes, friend lists, open requests and rooms, each answered
      // through the shared task table like every other request.
      _SocialCallback = SocialCallbackImpl;
      _SocialAddFriendCallback = SocialAddFriendCallbackImpl;
      _SocialRemoveFriendCallback = SocialRemoveFriendCallbackImpl;
      _SocialRespondToFriendRequestCallback = SocialRespondToFriendRequestCallbackImpl;
      _SocialRemoveOutgoingFriendRequestCallback = SocialRemoveOutgoingFriendRequestCallbackImpl;
      _SocialGetOpenFriendRequestsCallback = SocialGetOpenFriendRequestsCallbackImpl;
      _SocialGetFriendsListCallback = SocialGetFriendsListCallbackImpl;
      _SocialJoinRoomCallback = SocialJoinRoomCallbackImpl;
      _SocialLeaveRoomCallback = SocialLeaveRoomCallbackImpl;

      // The six file hooks must be assigned before InitFileIO runs, because it copies these fields
      // into the POPS_SFileIO table.
      _FileOpenCallback = FileOpenImpl;
      _FileReadCallback = FileReadImpl;
      _FileWriteCallback = FileWriteImpl;
      _FileSeekCallback = FileSeekImpl;
      _FileTellCallback = FileTellImpl;
      _FileCloseCallback = FileCloseImpl;

      // Field order and sizes of POPS_SConfig must match the native struct, because it is passed
      // by reference to POPS_Initialize.
      POPS_SConfig conf = new POPS_SConfig();

      // Each string becomes a zero-padded 256-byte UTF-8 buffer. An empty gameName gives null, the
      // same as a missing one.
      conf._GameName = makeArray(gameName);
      conf._GameVersion = makeArray(gameVersion);
      conf._UserName = makeArray(userName);
      conf._Password = makeArray(password);
      conf._Universe = makeArray(universe);
      conf._UniverseID = makeArray(universeId);

      // The native logger delegate is stored in ilc as well as in conf, so it outlives this
      // constructor while native code keeps calling it.
      ilc = new InternalLogCallback(LogCallbackImpl);
      // extLogger is static and is set before POPS_Initialize, so log lines that native code emits
      // during initialisation already reach the caller's function.
      extLogger = logFunction;
      conf.logger = ilc;
      // No per-context user data is registered. The static callbacks do not need it, since they
      // reach their state through static fields and task ids.
      conf._pUserData = IntPtr.Zero;
      // The native side takes flags as single bytes, 1 for on and 0 for off.
      conf._SandboxEnabled = (Byte)(sandboxMode ? 1 : 0);
      conf._TelemetryEnabled = (Byte)(sendTelemetry ? 1 : 0);
      conf._TestmodeEnabled = (Byte)(testModeEnabled ? 1 : 0);
      conf._AnonymousEnabled = (Byte)(anonymousEnabled ? 1 : 0);

      // Passed to native code as given, with no range check here, so zero or a negative value
      // reaches the native side unchanged.
      conf._RetryAttempts = retryAttempts;

      // Every later native call uses this context handle, so initialisation has to come before
      // InitFileIO and before the timer starts.
      ctx = POPS_Initialize(ref conf);

      // File IO is installed right after initialisation, so the native library's file access goes
      // through FileStream before any request is issued.
      InitFileIO();

      #region Startup

      // The timer starts only on request. Without it the caller must pump Update.
      if (runUpdateThread)
      {
        // StartTimer creates the one-shot timer under updateLock. Its first tick comes about 100
        // ms later.
        StartTimer();
        // OnTimeoutUpdate reads this flag under updateLock. A tick that finds it false neither
        // calls Update nor restarts the timer, so polling ends there.
        runTimedUpdates = true;
      }

      // Log does nothing unless a logFunction was supplied.
      Log("Init complete");

      #endregion Startup
    }
    #endregion Constructor

    #region BeginAccountLogIn

    /// <summary>
    /// The descriptor is passed by reference, so its 22 inline buffers go to native code as one
    /// block. The callback argument is a delegate field, which keeps its function pointer valid
    /// until the reply arrives.
    /// </summary>
    [DllImport("pops_api", CallingConvention = CallingConvention.Cdecl)]
    private static extern void POPS_AccountCreate(IntPtr ctx, ref POPS_SCreateAccountDesc pDesc, IntPtr pUserData, AccountCreateCallback ResultFn);
    /// <summary>
    /// Both strings are marshalled as null-terminated ANSI copies that live only for the duration
    /// of this call.
    /// </summary>
    [DllImport("pops_api", CallingConvention = CallingConvention.Cdecl)]
    private static extern void POPS_AccountLogIn(IntPtr ctx,
      [MarshalAs(UnmanagedType.LPStr)] string userName,
      [MarshalAs(UnmanagedType.LPStr)] string password, IntPtr userData, AccountLoginCallback callback);
    /// <summary>
    /// Shadow login sends a device id and its type instead of credentials, and it reuses the plain
    /// login callback.
    /// </summary>
    [DllImport("pops_api", CallingConvention = CallingConvention.Cdecl)]
    private static extern void POPS_AccountLogInShadow(IntPtr ctx,
      [MarshalAs(UnmanagedType.LPStr)] string deviceId,
      [MarshalAs(UnmanagedType.LPStr)] string idType, IntPtr userData, AccountLoginCallback callback);
    /// <summary>
    /// Logs in with an auth token, such as one returned by AuthTokenRetrieve, through the same
    /// login callback.
    /// </summary>
    [DllImport("pops_api", CallingConvention = CallingConvention.Cdecl)]
    private static extern void POPS_AccountLogInWithAuthToken(IntPtr ctx,
      [MarshalAs(UnmanagedType.LPStr)] string authToken, IntPtr userData, AccountLoginCallback callback);
    /// <summary>
    /// The caller allocates the output buffer. AccountGuidRetrieve supplies 1024 bytes and reads
    /// them back as an ANSI string.
    /// </summary>
    [DllImport("pops_api", CallingConvention = CallingConvention.Cdecl)]
    private static extern void POPS_AccountGetGuid(IntPtr ctx, IntPtr guidBufferOut);
    /// <summary>
    /// Same output-buffer contract as POPS_AccountGetGuid; the buffer is filled with the current
    /// token.
    /// </summary>
    [DllImport("pops_api", CallingConvention = CallingConvention.Cdecl)]
    private static extern void POPS_TokenRetrieveCurrent(IntPtr ctx, IntPtr tokenBufferOut);

    /// <summary>
    /// 22 inline 256-byte buffers, 5632 bytes in total. The declaration order is the native order,
    /// so the order in which BeginAccountCreate fills the fields does not matter.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SCreateAccountDesc
    {
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = PopsApiWrapper.POPS_MAX_NAME)]
      public Byte[] _Email;

      [MarshalAs(UnmanagedType.ByValArray, SizeConst = PopsApiWrapper.POPS_MAX_NAME)]
      public Byte[] _Password;

      [MarshalAs(UnmanagedType.ByValArray, SizeConst = PopsApiWrapper.POPS_MAX_NAME)]
      public Byte[] _Source;

      [MarshalAs(UnmanagedType.ByValArray, SizeConst = PopsApiWrapper.POPS_MAX_NAME)]
      public Byte[] _Referer;

      [MarshalAs(UnmanagedType.ByValArray, SizeConst = PopsApiWrapper.POPS_MAX_NAME)]
      public Byte[] _SourceService;

      [MarshalAs(UnmanagedType.ByValArray, SizeConst = PopsApiWrapper.POPS_MAX_NAME)]
      public Byte[] _Campaign;

      [MarshalAs(UnmanagedType.ByValArray, SizeConst = PopsApiWrapper.POPS_MAX_NAME)]
      public Byte[] _Medium;

      [MarshalAs(UnmanagedType.ByValArray, SizeConst = PopsApiWrapper.POPS_MAX_NAME)]
      public Byte[] _Channel;

      [MarshalAs(UnmanagedType.ByValArray, SizeConst = PopsApiWrapper.POPS_MAX_NAME)]
      public Byte[] _Language;

      [MarshalAs(UnmanagedType.ByValArray, SizeConst = PopsApiWrapper.POPS_MAX_NAME)]
      public Byte[] _Country;

      [MarshalAs(UnmanagedType.ByValArray, SizeConst = PopsApiWrapper.POPS_MAX_NAME)]
      public Byte[] _DateOfBirth;

      [MarshalAs(UnmanagedType.ByValArray, SizeConst = PopsApiWrapper.POPS_MAX_NAME)]
      public Byte[] _FirstName;

      [MarshalAs(UnmanagedType.ByValArray, SizeConst = PopsApiWrapper.POPS_MAX_NAME)]
      public Byte[] _LastName;

      [MarshalAs(UnmanagedType.ByValArray, SizeConst = PopsApiWrapper.POPS_MAX_NAME)]
      public Byte[] _AddressLine1;

      [MarshalAs(UnmanagedType.ByValArray, SizeConst = PopsApiWrapper.POPS_MAX_NAME)]
      public Byte[] _AddressLine2;

      [MarshalAs(UnmanagedType.ByValArray, SizeConst = PopsApiWrapper.POPS_MAX_NAME)]
      public Byte[] _City;

      [MarshalAs(UnmanagedType.ByValArray, SizeConst = PopsApiWrapper.POPS_MAX_NAME)]
      public Byte[] _State;

      [MarshalAs(UnmanagedType.ByValArray, SizeConst = PopsApiWrapper.POPS_MAX_NAME)]
      public Byte[] _ZipCode;

      [MarshalAs(UnmanagedType.ByValArray, SizeConst = PopsApiWrapper.POPS_MAX_NAME)]
      public Byte[] _Phone;

      [MarshalAs(UnmanagedType.ByValArray, SizeConst = PopsApiWrapper.POPS_MAX_NAME)]
      public Byte[] _EmailTemplate;

      [MarshalAs(UnmanagedType.ByValArray, SizeConst = PopsApiWrapper.POPS_MAX_NAME)]
      public Byte[] _LandingUrl;

      [MarshalAs(UnmanagedType.ByValArray, SizeConst = PopsApiWrapper.POPS_MAX_NAME)]
      public Byte[] _RefererAccount;
    }

    /// <summary>
    /// Every optional argument left null or empty becomes a null field and reaches native code
    /// without a buffer.
    /// </summary>
    public IAsyncResult BeginAccountCreate(string email, string password, string languageCode = null, string countryCode = null, DateTime? dateOfBirth = null, string source = null, string referer = null, string sourceService = null, string campaign = null, string medium = null, string channel = null, string firstName = null, string lastName = null, string addressLine1 = null, string addressLine2 = null, string city = null, string state = null, string zipCode = null, string phone = null, string emailTemplate = null, string landingUrl = null, string refererAccount = null)
    {
      // Created incomplete. A callback sets its Result and marks it completed.
      var operation = new PopsApiAsyncResult();
      // The task is registered before the native call, so a callback that fires early still finds
      // its operation.
      var taskId = PushTask(operation);

      // A new struct has every buffer null until makeArray assigns one.
      var desc = new POPS_SCreateAccountDesc();
      desc._Email = makeArray(email);
      desc._Password = makeArray(password);
      // Language and country codes are sent as given, cut to 255 bytes like every other field.
      desc._Language = makeArray(languageCode);
      desc._Country = makeArray(countryCode);
      // Without a birth date, today's local date is sent, formatted yyyy-MM-dd, for example
      // 2000-01-31.
      desc._DateOfBirth = makeArray((dateOfBirth != null ? dateOfBirth.Value : DateTime.Now).ToString("yyyy-MM-dd"));
      // The marketing and address fields below are optional. Each null or empty argument stays a
      // null buffer.
      desc._Source = makeArray(source);
      desc._Referer = makeArray(referer);
      desc._SourceService = makeArray(sourceService);
      desc._Campaign = makeArray(campaign);
      desc._Medium = makeArray(medium);
      desc._Channel = makeArray(channel);
      desc._FirstName = makeArray(firstName);
      desc._LastName = makeArray(lastName);
      desc._AddressLine1 = makeArray(addressLine1);
      desc._AddressLine2 = makeArray(addressLine2);
      desc._City = makeArray(city);
      desc._State = makeArray(state);
      desc._ZipCode = makeArray(zipCode);
      desc._Phone = makeArray(phone);
      desc._EmailTemplate = makeArray(emailTemplate);
      desc._LandingUrl = makeArray(landingUrl);
      desc._RefererAccount = makeArray(refererAccount);

      // The result arrives through AccountCreateCallbackImpl as a bool or an ApplicationException.
      POPS_AccountCreate(ctx, ref desc, taskId, _AccountCreateCallback);
      // Returned before the native request finishes. The caller waits for IsCompleted, either by
      // calling Update or by letting the timer run, and then calls EndAccountCreate.
      return operation;
    }

    /// <summary>
    /// Returns true on success. A failed creation rethrows the ApplicationException built from the
    /// native message.
    /// </summary>
    public bool EndAccountCreate(IAsyncResult res)
    {
      return EndGenericAsyncCall<bool>(res);
    }

    /// <summary>
    /// Also used for shadow account creation, since BeginAccountCreateShadow passes the same
    /// delegate.
    /// </summary>
    [MonoPInvokeCallback(typeof(AccountCreateCallback))]
    static void AccountCreateCallbackImpl(IntPtr ctx, IntPtr taskId, ref POPS_SAccountCreateResult result)
    {
      // The id is the user data given to POPS_AccountCreate or POPS_AccountCreateShadow. PopTask
      // removes it, so a second reply with the same id finds no entry.
      var operation = (PopsApiAsyncResult)PopTask(taskId);
      // Only the byte value 1 counts as success. Any other value, for example 2, takes the failure
      // branch.
      if (result._Success == 1)
      {
        operation.Result = true;
      }
      else
      {
        // The message pointer is read only on failure. A zero pointer gives a null message, and
        // the exception then has the default text.
        var message = Marshal.PtrToStringAnsi(result._pMessage);
        var error = new ApplicationException(message);
        operation.Result = error;
      }
      // Result is assigned before SetCompleted, so an End call that sees IsCompleted true also
      // sees the final Result.
      operation.SetCompleted();
    }

    /// <summary>
    /// Reads the account GUID into a 1024-byte unmanaged buffer. An empty string means there is no
    /// session, and that raises ApplicationException. The buffer is freed on both paths.
    /// </summary>
    public string AccountGuidRetrieve()
    {
      // Unmanaged memory, so that native code can write into it. Both branches below free it,
      // including the one that throws.
      var guidBuffer = Marshal.AllocHGlobal(1024);
      // Native code writes a null-terminated string into the buffer. No length is passed with the
      // pointer.
      POPS_AccountGetGuid(ctx, guidBuffer);
      string guid = Marshal.PtrToStringAnsi(guidBuffer);
      // An empty result, meaning the first byte is zero, is how this method detects that no user
      // is logged in.
      if (string.IsNullOrEmpty(guid))
      {
        Marshal.FreeHGlobal(guidBuffer);
        throw new ApplicationException("Guid retrieve failed. No valid session token available. User not logged in.");
      }
      Marshal.FreeHGlobal(guidBuffer);
      return guid;
    }

    /// <summary>
    /// Same pattern as AccountGuidRetrieve, for the current auth token.
    /// </summary>
    public string AuthTokenRetrieve()
    {
      // Same 1024-byte buffer, read and free-on-both-paths pattern as AccountGuidRetrieve.
      var tokenBuffer = Marshal.AllocHGlobal(1024);
      POPS_TokenRetrieveCurrent(ctx, tokenBuffer);
      string token = Marshal.PtrToStringAnsi(tokenBuffer);
      // An empty token means there is no session, so this method throws instead of returning an
      // empty string.
      if (string.IsNullOrEmpty(token))
      {
        Marshal.FreeHGlobal(tokenBuffer);
        throw new ApplicationException("Token retrieve failed. No valid session token available. User not logged in.");
      }
      Marshal.FreeHGlobal(tokenBuffer);
      return token;
    }


    /// <summary>
    /// Completes with true or an ApplicationException that carries the native message. Plain, token
    /// and shadow login share AccountLoginCallbackImpl.
    /// </summary>
    public IAsyncResult BeginAccountLogin(string userName, string password)
    {
      // Registered before the native call, so the reply can always find its operation.
      var operation = new PopsApiAsyncResult();
      var taskId = PushTask(operation);
      // userName and password go to native code as ANSI strings, not through 256-byte buffers as
      // in account creation, so they are not truncated here.
      POPS_AccountLogIn(ctx, userName, password, taskId, _AccountLoginCallback);
      return operation;
    }

    /// <summary>
    /// Returns true, or rethrows the login failure message as an ApplicationException.
    /// </summary>
    public bool EndAccountLogin(IAsyncResult res)
    {
      return EndGenericAsyncCall<bool>(res);
    }

    /// <summary>
    /// Completes through AccountLoginCallbackImpl exactly as a password login does.
    /// </summary>
    public IAsyncResult BeginAccountLoginWithAuthToken(string authToken)
    {
      var operation = new PopsApiAsyncResult();
      var taskId = PushTask(operation);
      POPS_AccountLogInWithAuthToken(ctx, authToken, taskId, _AccountLoginCallback);
      return operation;
    }

    /// <summary>
    /// Same bool result and exception rules as EndAccountLogin.
    /// </summary>
    public bool EndAccountLoginWithAuthToken(IAsyncResult res)
    {
      return EndGenericAsyncCall<bool>(res);
    }

    /// <summary>
    /// Completes with true or an ApplicationException. Its result struct has the same
    /// message-then-flag shape as the login result.
    /// </summary>
    [MonoPInvokeCallback(typeof(AccountIsOnlineCallback))]
    static void AccountIsOnlineCallbackImpl(IntPtr ctx, IntPtr taskId, ref POPS_SAccountIsOnlineResult result)
    {
      var operation = (PopsApiAsyncResult)PopTask(taskId);
      if (result._Success == 1)
      {
        operation.Result = true;
      }
      else
      {
        var message = Marshal.PtrToStringAnsi(result._pMessage);
        var error = new ApplicationException(message);
        operation.Result = error;
      }
      operation.SetCompleted();
    }

    /// <summary>
    /// Message pointer before success byte, matching what the native login and connect callbacks
    /// pass by reference.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SAccountLoginResult
    {
      /// <summary>
      /// On a 64-bit process the pointer takes 8 bytes and the flag 1, and the struct is padded to
      /// 16 bytes.
      /// </summary>
      public IntPtr _pMessage;
      public byte _Success;
    }

    [MonoPInvokeCallback(typeof(AccountLoginCallback))]
    static void AccountLoginCallbackImpl(IntPtr ctx, IntPtr taskId, ref POPS_SAccountLoginResult result)
    {
      // Shared by plain, token and shadow login. The operation found by the id is the one the
      // caller passes to the matching End method.
      var operation = (PopsApiAsyncResult)PopTask(taskId);
      if (result._Success == 1)
      {
        operation.Result = true;
      }
      else
      {
        var message = Marshal.PtrToStringAnsi(result._pMessage);
        var error = new ApplicationException(message);
        operation.Result = error;
      }
      operation.SetCompleted();
    }

    /// <summary>
    /// Logs in by device id and id type through the same login callback.
    /// </summary>
    public IAsyncResult BeginAccountLoginShadow(string deviceId, string idType)
    {
      // deviceId and idType go to native code as ANSI strings for the duration of the call.
      var operation = new PopsApiAsyncResult();
      var taskId = PushTask(operation);
      POPS_AccountLogInShadow(ctx, deviceId, idType, taskId, _AccountLoginCallback);
      return operation;
    }

    /// <summary>
    /// Same bool result and exception rules as the other login End methods.
    /// </summary>
    public bool EndAccountLoginShadow(IAsyncResult res)
    {
      return EndGenericAsyncCall<bool>(res);
    }

    #endregion

    #region EndAccountConnect

    /// <summary>
    /// Reads the same message-and-flag struct as login, and completes with true or an
    /// ApplicationException.
    /// </summary>
    [MonoPInvokeCallback(typeof(AccountConnectCallback))]
    static void AccountConnectCallbackImpl(IntPtr ctx, IntPtr taskId, ref POPS_SAccountLoginResult result)
    {
      var operation = (PopsApiAsyncResult)PopTask(taskId);
      if (result._Success == 1)
      {
        operation.Result = true;
      }
      else
      {
        var message = Marshal.PtrToStringAnsi(result._pMessage);
        var error = new ApplicationException(message);
        operation.Result = error;
      }
      operation.SetCompleted();
    }

    #endregion


    #region EndInvalidateLoginToken

    /// <summary>
    /// Reuses the account-create delegate type, so shadow creation and normal creation both
    /// complete through AccountCreateCallbackImpl.
    /// </summary>
    [DllImport("pops_api", CallingConvention = CallingConvention.Cdecl)]
    private static extern void POPS_AccountCreateShadow(IntPtr ctx, ref POPS_SCreateShadowAccountDesc pDesc, IntPtr pUserData, AccountCreateCallback ResultFn);

    /// <summary>
    /// Three inline 256-byte buffers, 768 bytes. The field order must match the native struct.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SCreateShadowAccountDesc
    {
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = PopsApiWrapper.POPS_MAX_NAME)]
      public Byte[] _DeviceId;

      [MarshalAs(UnmanagedType.ByValArray, SizeConst = PopsApiWrapper.POPS_MAX_NAME)]
      public Byte[] _IdType;

      [MarshalAs(UnmanagedType.ByValArray, SizeConst = PopsApiWrapper.POPS_MAX_NAME)]
      public Byte[] _SourceService;
    }

    #endregion

    #region BeginFileIO

    /// <summary>
    /// The table is passed by reference, and each delegate field in it is marshalled as a function
    /// pointer.
    /// </summary>
    [DllImport("pops_api", CallingConvention = CallingConvention.Cdecl)]
    private static extern void POPS_SetFileIO(IntPtr ctx, ref POPS_SFileIO fileIO);

    /// <summary>
    /// Values 0, 1 and 2 match the fseek origins the native library sends.
    /// </summary>
    private enum EFileOrigin
    {
      /// <summary>
      /// Mapped one to one onto SeekOrigin in FileSeekImpl. Any other value reaching that switch
      /// goes to its default branch.
      /// </summary>
      FILEORIGIN_BEGINNING = 0,
      FILEORIGIN_CURRENT = 1,
      FILEORIGIN_END = 2
    }

    /// <summary>
    /// Field order must match the native file IO table.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SFileIO
    {
      /// <summary>
      /// Each field is marshalled as a Cdecl function pointer. The order open, read, write, seek,
      /// tell, close is the native table order.
      /// </summary>
      public FileOpen _FileOpen;
      public FileRead _FileRead;
      public FileWrite _FileWrite;
      public FileSeek _FileSeek;
      public FileTell _FileTell;
      public FileClose _FileClose;
    }
    /// <summary>
    /// fopen-style hook. File name and mode arrive as ANSI strings, and the returned pointer is an
    /// opaque handle, zero on failure.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate IntPtr FileOpen(
      [MarshalAs(UnmanagedType.LPStr)] string filename,
      [MarshalAs(UnmanagedType.LPStr)] string mode);
    /// <summary>
    /// fread-style hook. size is the element size and count the element count; FileReadImpl
    /// multiplies them into a byte total.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate UInt64 FileRead(
      IntPtr destBufPtr,
      UInt64 size,
      UInt64 count,
      IntPtr filePtr
    );
    /// <summary>
    /// fwrite-style hook with the same size-times-count convention as FileRead.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate UInt64 FileWrite(
      IntPtr sourceBufPtr,
      UInt64 size,
      UInt64 count,
      IntPtr filePtr
    );
    /// <summary>
    /// The offset arrives unsigned. In the default unchecked context, FileSeekImpl's cast to long
    /// turns a native value of 2^64 minus 10 back into -10, so relative backward seeks keep their
    /// sign.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate int FileSeek(
      IntPtr filePtr,
      UInt64 offset,
      EFileOrigin origin
    );
    /// <summary>
    /// Returns the current stream position as an unsigned 64-bit value.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate UInt64 FileTell(
      IntPtr filePtr
    );
    /// <summary>
    /// Returns 0 on success, as fclose does.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate int FileClose(
      IntPtr filePtr
    );

    /// <summary>
    /// The POPS_SFileIO struct holds function pointers taken from the delegate fields, which keep
    /// them alive after this method returns.
    /// </summary>
    private void InitFileIO()
    {
      // Logged before the native table is installed.
      Log("Initializing file IO");
      // The fields below may be assigned in any order; the marshalled layout follows the
      // declaration, not the assignments.
      POPS_SFileIO popsFileIO = new POPS_SFileIO();
      popsFileIO._FileClose = _FileCloseCallback;
      popsFileIO._FileOpen = _FileOpenCallback;
      popsFileIO._FileRead = _FileReadCallback;
      popsFileIO._FileSeek = _FileSeekCallback;
      popsFileIO._FileTell = _FileTellCallback;
      popsFileIO._FileWrite = _FileWriteCallback;

      // Registers the hooks with the context created by POPS_Initialize, so ctx must already be
      // valid here.
      POPS_SetFileIO(ctx, ref popsFileIO);
    }

    /// <summary>
    /// Implements the native fopen-style hook. Returns a fresh handle, or IntPtr.Zero on any
    /// failure after logging it. Exceptions must not cross back into native code, hence the outer
    /// catch.
    /// </summary>
    [MonoPInvokeCallback(typeof(FileOpen))]
    private static IntPtr FileOpenImpl(string filename, string mode)
    {
      // Both lines go through the static logger and are dropped when none was set.
      Log("[FileOpenImpl] filename: " + filename);
      Log("[FileOpenImpl] mode: " + mode);
      try
      {
        // The four-byte block is never written. It exists only to give each open file a distinct
        // non-zero address to use as its handle and dictionary key.
        IntPtr nativePointer = Marshal.AllocHGlobal(sizeof(int));
        // Every branch below either assigns it or throws, so it is definitely set before use.
        FileStream fileStream;

        // rb opens an existing file for reading. wb and rwb create the file or truncate it, for
        // writing or for read-write. wb+ and rwb+ open or create it without truncating. Any other
        // mode, such as r or ab, throws and is caught below.
        try
        {
          // Make sure permissions set correctly
          if (mode == "rb")
            fileStream = File.Open(filename, FileMode.Open, FileAccess.Read);

          else if (mode == "wb")
            fileStream = File.Open(filename, FileMode.Create, FileAccess.Write);

          else if (mode == "rwb")
            fileStream = File.Open(filename, FileMode.Create, FileAccess.ReadWrite);

          else if (mode == "wb+")
            fileStream = File.Open(filename, FileMode.OpenOrCreate, FileAccess.Write);

          else if (mode == "rwb+")
            fileStream = File.Open(filename, FileMode.OpenOrCreate, FileAccess.ReadWrite);

          else
            throw new ApplicationException("Unsupported file action: " + "'" + mode + "'");

          // Add throws on a duplicate key. The inner catch then frees the block, so a failed open
          // leaves neither memory nor a dictionary entry behind.
          openFiles.Add(nativePointer, fileStream);

          // Native code passes this same pointer back to the read, write, seek, tell and close
          // hooks, which look the stream up in openFiles by it.
          return nativePointer;
        }
        catch (Exception)
        {
          // Frees the handle block when opening or registering fails, then rethrows so the outer
          // catch logs it and returns zero.
          Marshal.FreeHGlobal(nativePointer);
          throw;
        }
      }
      catch (Exception e)
      {
        // Only the exception message is logged. Native code learns of the failure from the zero
        // return.
        Log("Exception was thrown whilst opening file: " + e.Message);
        return IntPtr.Zero;
      }
    }

    /// <summary>
    /// fread-style hook. Fills destBufPtr from the stream and returns the byte count actually read,
    /// or 0 on any error, including an unknown handle.
    /// </summary>
    [MonoPInvokeCallback(typeof(FileRead))]
    private static UInt64 FileReadImpl(IntPtr destBufPtr, UInt64 size, UInt64 count, IntPtr filePtr)
    {
      // Any exception, including KeyNotFoundException for an unknown handle, lands in the catch
      // and returns 0.
      try
      {
        // Must be a file opened by this process
        FileStream fileStream = openFiles[filePtr];
        // size * count is cast to int, so totals are limited to int range. For example, size 1 and
        // count 4096 read up to 4096 bytes.
        int totalSize = (int)(size * count);
        // A new managed buffer per call. For example, size 1 and count 8192 allocate 8192 bytes.
        byte[] buffer = new Byte[totalSize];
        // Read may return fewer bytes than requested, and returns 0 at end of file. That count is
        // passed on unchanged.
        UInt64 bytesRead = (UInt64)fileStream.Read(buffer, 0, totalSize);
        // The full totalSize bytes are copied even when fewer were read. Only the first bytesRead
        // bytes come from the file; the rest are zeros from the new buffer.
        Marshal.Copy(buffer, 0, destBufPtr, totalSize);

        // The count is in bytes, not elements. Size 4 and count 10 with 40 bytes available returns
        // 40, not 10.
        return bytesRead;
      }
      catch
      {
        Log("Could not read file.");
        // The error return is the same 0 as an end-of-file read.
        return 0;
      }
    }

    /// <summary>
    /// fwrite-style hook. On success it reports size * count, the whole request, as written. Any
    /// exception gives 0.
    /// </summary>
    [MonoPInvokeCallback(typeof(FileWrite))]
    private static UInt64 FileWriteImpl(IntPtr sourceBufPtr, UInt64 size, UInt64 count, IntPtr filePtr)
    {
      try
      {
        // Must be a file opened by this process
        FileStream fileStream = openFiles[filePtr];
        // The same cast to int as in FileReadImpl, so the byte total must fit in int range.
        int totalSize = (int)(size * count);
        byte[] buffer = new Byte[totalSize];
        // Bytes are copied out of native memory first, because FileStream.Write takes a managed
        // array.
        Marshal.Copy(sourceBufPtr, buffer, 0, totalSize);
        // FileStream.Write either writes all totalSize bytes or throws, so no partial count is
        // tracked.
        fileStream.Write(buffer, 0, totalSize);
        // For example, size 4 and count 3 report 12.
        return size * count;
      }
      catch (Exception e)
      {
        Log("File writing threw exception: " + e.Message);
        // Logged with the exception message; native code sees 0.
        return 0;
      }
    }

    /// <summary>
    /// fseek-style hook. Returns 0 on success and 1 on failure. The unsigned offset is cast to long
    /// before seeking.
    /// </summary>
    [MonoPInvokeCallback(typeof(FileSeek))]
    private static int FileSeekImpl(IntPtr filePtr, UInt64 offset, EFileOrigin origin)
    {
      try
      {
        // Must be a file opened by this process
        FileStream fileStream = openFiles[filePtr];
        // Set on every branch of the switch that does not throw.
        SeekOrigin seekOrigin;
        switch (origin)
        {
          case EFileOrigin.FILEORIGIN_BEGINNING:
            seekOrigin = SeekOrigin.Begin;
            break;
          case EFileOrigin.FILEORIGIN_CURRENT:
            seekOrigin = SeekOrigin.Current;
            break;
          case EFileOrigin.FILEORIGIN_END:
            seekOrigin = SeekOrigin.End;
            break;
          default:
            // Origins outside the three enum values end up in the catch and return 1.
            throw new ApplicationException("Unhandled file origin: " + origin);
        }
        // FileStream allows a seek past the end. A seek that would land before the start throws,
        // which returns 1.
        fileStream.Seek((long)offset, seekOrigin);
        // 0 signals success, as in fseek.
        return 0;
      }
      catch (Exception e)
      {
        Log("Seeking to position in file threw exception: " + e.Message);
        return 1;
      }
    }

    /// <summary>
    /// ftell-style hook returning the stream position. The catch returns 1.
    /// </summary>
    [MonoPInvokeCallback(typeof(FileTell))]
    private static UInt64 FileTellImpl(IntPtr filePtr)
    {
      try
      {
        // Must be a file opened by this process
        FileStream fileStream = openFiles[filePtr];
        // Position is never negative, so the cast to UInt64 keeps its value.
        return (UInt64)fileStream.Position;
      }
      catch (Exception e)
      {
        Log("File tell threw exception " + e.Message);
        return 1;
      }
    }

    /// <summary>
    /// fclose-style hook. It returns 0 on success and 1 when any step throws. After a close, even
    /// one whose stream throws, the handle is no longer in openFiles, so further read, write or
    /// seek calls on it return their error values.
    /// </summary>
    [MonoPInvokeCallback(typeof(FileClose))]
    private static int FileCloseImpl(IntPtr filePtr)
    {
      try
      {
        // Must be a file opened by this process
        Marshal.FreeHGlobal(filePtr);
        // The IntPtr value is still a usable dictionary key after its block is freed, because only
        // the address value is compared.
        FileStream fileStream = openFiles[filePtr];
        // Removed before Close, so the handle is gone from openFiles even if Close throws.
        openFiles.Remove(filePtr);
        // Close flushes buffered writes and releases the operating-system file handle.
        fileStream.Close();
        return 0;
      }
      catch (Exception e)
      {
        Log("File closing threw exception: " + e.Message);
        return 1;
      }
    }

    #endregion StorageIO

    #region BeginFileStorageSave

    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SFileStorageResult
    {
      /// <summary>
      /// On a 64-bit process this is the message pointer, the flag byte padded to 8, then the etag
      /// pointer: 24 bytes. The same struct serves save, upload, read, download and delete.
      /// </summary>
      public IntPtr _pMessage;
      public byte _Success;
      public IntPtr _pEtag;
    }

    /// <summary>
    /// Save completes with plain true and ignores any etag.
    /// </summary>
    [MonoPInvokeCallback(typeof(FileStorageSaveCallback))]
    static void FileStorageSaveCallbackImpl(IntPtr ctx, IntPtr taskId, ref POPS_SFileStorageResult result)
    {
      // Completes with a boxed true on success, so the caller's End method must ask for bool.
      var operation = (PopsApiAsyncResult)PopTask(taskId);
      if (result._Success == 1)
      {
        operation.Result = true;
      }
      else
      {
        var message = Marshal.PtrToStringAnsi(result._pMessage);
        var error = new ApplicationException(message);
        operation.Result = error;
      }
      operation.SetCompleted();
    }

    #endregion FileStorageSave

    #region BeginFileStorageUpload

    /// <summary>
    /// A value type, so a FileInfo result is unboxed as a copy. Etag is null by default.
    /// </summary>
    public struct FileInfo
    {
      public string Etag;
    }

    /// <summary>
    /// Upload and download give a FileInfo instead of true. Etag stays null when the native pointer
    /// is zero.
    /// </summary>
    [MonoPInvokeCallback(typeof(FileStorageSaveCallback))]
    static void FileStorageUploadCallbackImpl(IntPtr ctx, IntPtr taskId, ref POPS_SFileStorageResult result)
    {
      // Registered under the save delegate type, since the two signatures are identical.
      var operation = (PopsApiAsyncResult)PopTask(taskId);
      if (result._Success == 1)
      {
        FileInfo info = new FileInfo();
        // Marshal.PtrToStringAnsi is only called for a non-zero pointer.
        if (result._pEtag.ToInt64() != 0)
        {
          info.Etag = Marshal.PtrToStringAnsi(result._pEtag);
        }
        operation.Result = info;
      }
      else
      {
        var message = Marshal.PtrToStringAnsi(result._pMessage);
        var error = new ApplicationException(message);
        operation.Result = error;
      }
      operation.SetCompleted();
    }

    #endregion

    #region BeginFileStorageRead


    /// <summary>
    /// Completes with true only. Unlike download, it reads no etag.
    /// </summary>
    [MonoPInvokeCallback(typeof(FileStorageReadCallback))]
    static void FileStorageReadCallbackImpl(IntPtr ctx, IntPtr taskId, ref POPS_SFileStorageResult result)
    {
      var operation = (PopsApiAsyncResult)PopTask(taskId);
      if (result._Success == 1)
      {
        operation.Result = true;
      }
      else
      {
        var message = Marshal.PtrToStringAnsi(result._pMessage);
        var error = new ApplicationException(message);
        operation.Result = error;
      }
      operation.SetCompleted();
    }

    #endregion FileStorageRead

    #region BeginFileStorageDownload

    /// <summary>
    /// Download shares the read delegate type but returns a FileInfo carrying the etag, as upload
    /// does.
    /// </summary>
    [MonoPInvokeCallback(typeof(FileStorageReadCallback))]
    static void FileStorageDownloadCallbackImpl(IntPtr ctx, IntPtr taskId, ref POPS_SFileStorageResult result)
    {
      var operation = (PopsApiAsyncResult)PopTask(taskId);
      if (result._Success == 1)
      {
        FileInfo info = new FileInfo();
        // Same zero check as in upload, leaving Etag null when native code sends no etag.
        if (result._pEtag.ToInt64() != 0)
        {
          info.Etag = Marshal.PtrToStringAnsi(result._pEtag);
        }
        operation.Result = info;
      }
      else
      {
        var message = Marshal.PtrToStringAnsi(result._pMessage);
        var error = new ApplicationException(message);
        operation.Result = error;
      }
      operation.SetCompleted();
    }

    #endregion FileStorageDownload

    #region BeginFileStorageDelete

    /// <summary>
    /// fileName is passed as an ANSI string for the duration of the call.
    /// </summary>
    [DllImport("pops_api", CallingConvention = CallingConvention.Cdecl)]
    private static extern void POPS_FileStorageDelete(IntPtr ctx, [MarshalAs(UnmanagedType.LPStr)] string fileName, IntPtr userData, FileStorageDeleteCallback callback);

    /// <summary>
    /// Completes through FileStorageDeleteCallbackImpl with true or an ApplicationException.
    /// </summary>
    public IAsyncResult BeginFileStorageDelete(string fileName)
    {
      var operation = new PopsApiAsyncResult();
      var taskId = PushTask(operation);
      POPS_FileStorageDelete(ctx, fileName, taskId, _FileStorageDeleteCallback);
      return operation;
    }

    /// <summary>
    /// Returns true or rethrows the native failure message.
    /// </summary>
    public bool EndFileStorageDelete(IAsyncResult res)
    {
      return EndGenericAsyncCall<bool>(res);
    }

    /// <summary>
    /// Same success and failure handling as the other file storage callbacks.
    /// </summary>
    [MonoPInvokeCallback(typeof(FileStorageDeleteCallback))]
    static void FileStorageDeleteCallbackImpl(IntPtr ctx, IntPtr taskId, ref POPS_SFileStorageResult result)
    {
      var operation = (PopsApiAsyncResult)PopTask(taskId);
      if (result._Success == 1)
      {
        operation.Result = true;
      }
      else
      {
        var message = Marshal.PtrToStringAnsi(result._pMessage);
        var error = new ApplicationException(message);
        operation.Result = error;
      }
      operation.SetCompleted();
    }

    #endregion FileStorageDelete

    #region FileStorageList

    /// <summary>
    /// LPStr string fields are copied into managed strings by PtrToStructure.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SFileEntry
    {
      /// <summary>
      /// PtrToStructure reads each LPStr field by following its pointer and copying the ANSI text;
      /// a zero pointer becomes null.
      /// </summary>
      [MarshalAs(UnmanagedType.LPStr)]
      public String pPath;
      /// <summary>
      /// The 64-bit size sits between the path pointer and the modified-time pointer.
      /// </summary>
      public UInt64 nSize;
      [MarshalAs(UnmanagedType.LPStr)]
      public String pModified;
      [MarshalAs(UnmanagedType.LPStr)]
      public String pEtag;
    };

    /// <summary>
    /// Managed copy of one listing entry. Size is an int, while the native size is 64-bit.
    /// </summary>
    public class FileListItem
    {
      public string Path;
      public string Modified;
      public string Etag;
      public int Size;
    }

    /// <summary>
    /// There is no success flag in this callback, so a listing always completes with a list, empty
    /// when nEntries is 0 or negative.
    /// </summary>
    [MonoPInvokeCallback(typeof(FileStorageListCallback))]
    static void FileStorageListCallbackImpl(IntPtr ctx, IntPtr taskId, IntPtr entries, int nEntries)
    {
      // Listing uses a bare entries pointer and count, with no result struct and no failure
      // branch.
      var operation = (PopsApiAsyncResult)PopTask(taskId);

      // Built fresh for each reply. The caller receives this List<FileListItem> as Result.
      List<FileListItem> toRet = new List<FileListItem>();

      // Required access pattern due to unsafe array access
      for (int i = 0; i < nEntries; i++)
      {
        // Entry i sits at entries plus i times the struct size. For example, with a 32-byte entry,
        // index 2 is read at offset 64.
        IntPtr entryPtr = new IntPtr(entries.ToInt64() + (i * POPS_SFileEntrySize));
        // Each entry is copied before moving on, and its strings become managed copies.
        POPS_SFileEntry entry = (POPS_SFileEntry)Marshal.PtrToStructure(entryPtr, typeof(POPS_SFileEntry));
        FileListItem item = new FileListItem();
        item.Path = entry.pPath;
        item.Modified = entry.pModified;
        item.Etag = entry.pEtag;
        // The unsigned 64-bit size is cast to int.
        item.Size = (int)entry.nSize;

        toRet.Add(item);
      }
      // The End method used for listing must ask for List<FileListItem> or a compatible type;
      // otherwise EndGenericAsyncCall throws InvalidCastException.
      operation.Result = toRet;
      operation.SetCompleted();

    }

    #endregion FileStorageList

    #region BeginFetchLegalDocument

    /// <summary>
    /// Three result string pointers, then the message pointer and the success flag, in native
    /// order.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SFetchLegalDocumentResult
    {
      public IntPtr url;
      public IntPtr raw;
      public IntPtr version;
      public IntPtr message;
      public byte success;
    }
    /// <summary>
    /// The strings use default marshalling; the result arrives through FetchLegalDocumentImpl.
    /// </summary>
    [DllImport("pops_api", EntryPoint = "POPS_FetchLegalDocument", CallingConvention = CallingConvention.Cdecl)]
    static extern void POPS_FetchLegalDocument(IntPtr ctx, string localization, string platform, string document, string version, IntPtr userData, FetchLegalDocumentCallback callback);
    /// <summary>
    /// The userData slot carries the task id issued by PushTask.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    delegate void FetchLegalDocumentCallback(IntPtr ctx, IntPtr userData, ref POPS_SFetchLegalDocumentResult result);

    /// <summary>
    /// All four strings are passed unchanged; the caller chooses localization, platform, document
    /// and version.
    /// </summary>
    public IAsyncResult BeginFetchLegalDocument(string localization, string platform, string document, string version)
    {
      var operation = new PopsApiAsyncResult();
      var taskId = PushTask(operation);
      POPS_FetchLegalDocument(ctx, localization, platform, document, version, taskId, _FetchLegalDocumentCallback);
      return operation;
    }

    /// <summary>
    /// Returns the LegalDocument copied by the callback, or rethrows the native failure.
    /// </summary>
    public LegalDocument EndFetchLegalDocument(IAsyncResult res)
    {
      return EndGenericAsyncCall<LegalDocument>(res);
    }

    /// <summary>
    /// A value type holding managed copies of the url, the raw text and the version.
    /// </summary>
    public struct LegalDocument
    {
      public string url;
      public string raw;
      public string version;
    }

    /// <summary>
    /// On success, url, raw and version are copied; a zero pointer among them becomes null.
    /// </summary>
    [MonoPInvokeCallback(typeof(FetchLegalDocumentCallback))]
    static void FetchLegalDocumentImpl(IntPtr ctx, IntPtr taskId, ref POPS_SFetchLegalDocumentResult result)
    {
      var operation = (PopsApiAsyncResult)PopTask(taskId);
      if (result.success == 1)
      {
        var legalDoc = new LegalDocument();
        legalDoc.url = Marshal.PtrToStringAnsi(result.url);
        legalDoc.raw = Marshal.PtrToStringAnsi(result.raw);
        legalDoc.version = Marshal.PtrToStringAnsi(result.version);

        operation.Result = legalDoc;
      }
      else
      {
        // On failure only the message pointer is read; url, raw and version are ignored.
        var message = Marshal.PtrToStringAnsi(result.message);
        var error = new ApplicationException(message);
        operation.Result = error;
      }
      operation.SetCompleted();

    }
    #endregion BeginFetchLegalDocument

    #region GameProfile/SocialProfile

    /// <summary>
    /// Shared by game and social profile operations. The constructor points both field pairs at the
    /// same implementations.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SGameProfileResult {
      /// <summary>
      /// Message pointer and success flag, shared by both profile callback shapes.
      /// </summary>
      public IntPtr _pMessage;
      public byte _Success;
    }
    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SGameProfileEntry {
      /// <summary>
      /// Three string pointers followed by two flag bytes.
      /// </summary>
      public IntPtr _pUserId;
      public IntPtr _pFranchise;
      public IntPtr _pProfileName;
      public byte _IsBanned;
      public byte _IsDeveloper;
    }

    /// <summary>
    /// Used for profile operations that report only success or failure.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void GameProfileCallback(IntPtr ctx, IntPtr userData, ref POPS_SGameProfileResult result);

    /// <summary>
    /// Retrieve callbacks carry the profile entry by reference alongside the result struct.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void GameProfileRetrieveCallback(IntPtr ctx, IntPtr userData, ref POPS_SGameProfileResult result, ref POPS_SGameProfileEntry entry);

    /// <summary>
    /// Managed profile whose strings are copied from native memory and whose flags are converted to
    /// bool.
    /// </summary>
    public class GameProfile {
      public string UserId;
      public string Franchise;
      public string ProfileName;
      public bool IsBanned;
      public bool IsDeveloper;
    }

    /// <summary>
    /// Completes with true or an ApplicationException. The constructor assigns it to both the game
    /// and the social profile fields.
    /// </summary>
    [MonoPInvokeCallback(typeof(GameProfileCallback))]
    static void GameProfileCallbackImpl(IntPtr ctx, IntPtr taskId, ref POPS_SGameProfileResult result) {
      var operation = (PopsApiAsyncResult)PopTask(taskId);
      if (result._Success == 1) {
        operation.Result = true;
      } else {
        var message = Marshal.PtrToStringAnsi(result._pMessage);
        var error = new ApplicationException(message);
        operation.Result = error;
      }
      operation.SetCompleted();
    }
    /// <summary>
    /// The entry is read only on success. Banned and developer flags count as true only when the
    /// byte is exactly 1.
    /// </summary>
    [MonoPInvokeCallback(typeof(GameProfileRetrieveCallback))]
    static void GameProfileRetrieveCallbackImpl(IntPtr ctx, IntPtr taskId, ref POPS_SGameProfileResult result, ref POPS_SGameProfileEntry entry) {
      // Assigned to both the game and the social retrieve fields, so social profiles also come
      // back as GameProfile objects.
      var operation = (PopsApiAsyncResult)PopTask(taskId);
      if (result._Success == 1) {
        GameProfile profile = new GameProfile();
        profile.UserId = Marshal.PtrToStringAnsi(entry._pUserId);
        profile.Franchise = Marshal.PtrToStringAnsi(entry._pFranchise);
        profile.ProfileName = Marshal.PtrToStringAnsi(entry._pProfileName);
        profile.IsBanned = entry._IsBanned == 1;
        profile.IsDeveloper = entry._IsDeveloper == 1;
        operation.Result = profile;
      } else {
        var message = Marshal.PtrToStringAnsi(result._pMessage);
        var error = new ApplicationException(message);
        operation.Result = error;
      }
      operation.SetCompleted();
    }

    #endregion

    #region BeginIndexingCreate

    /// <summary>
    /// Element size for this struct and for the key-value pair struct is precomputed at class load.
    /// Layout changes must keep the native order.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_IndexingPropertyUpdate {
      /// <summary>
      /// On a 64-bit process the int is followed by four padding bytes before the pointer.
      /// </summary>
      public int Action;
      public IntPtr pPair;
    }

    /// <summary>
    /// Create and update share this result struct shape.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    delegate void IndexingCreateCallback(IntPtr ctx, IntPtr userData, ref POPS_SIndexingResult result);

    /// <summary>
    /// Message, flag, document id pointer and version. On a 64-bit process this is 32 bytes, with
    /// padding after the flag and after the int.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SIndexingResult
    {
      public IntPtr _pMessage;
      public byte _Success;
      public IntPtr _pDocumentID;
      public int _nVersion;
    }

    /// <summary>
    /// Both pString and nNumber are present. Type tells which one applies.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SIndexingKeyValuePair64 {
      /// <summary>
      /// Key pointer first, then a type tag that selects which value field is meaningful.
      /// </summary>
      public IntPtr pKey;
      public int Type;
      public IntPtr pString;
      public double nNumber;
      /// <summary>
      /// Trailing boolean byte, padded up to the struct's 8-byte alignment.
      /// </summary>
      public byte nBool;
    }

    /// <summary>
    /// Managed copy of the indexed document id and its version number.
    /// </summary>
    public class IndexingResult
    {
      public string DocumentId;

      public int Version;
    }

    /// <summary>
    /// Create and update both give an IndexingResult holding the document id and version.
    /// </summary>
    [MonoPInvokeCallback(typeof(IndexingCreateCallback))]
    static void IndexingCreateCallbackImpl(IntPtr ctx, IntPtr taskId, ref POPS_SIndexingResult result)
    {
      var operation = (PopsApiAsyncResult)PopTask(taskId);
      if (result._Success == 1)
      {
        IndexingResult toRet = new IndexingResult();
        // The document id is copied only on success; a zero pointer gives null.
        toRet.DocumentId = Marshal.PtrToStringAnsi(result._pDocumentID);
        // The version is copied as the native int, without interpretation.
        toRet.Version = result._nVersion;
        operation.Result = toRet;
      }
      else
      {
        var message = Marshal.PtrToStringAnsi(result._pMessage);
        var error = new ApplicationException(message);
        operation.Result = error;
      }
      operation.SetCompleted();
    }

    #endregion BeginIndexingCreate

    #region BeginIndexingUpdate

    /// <summary>
    /// Same signature as the create callback.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    delegate void IndexingUpdateCallback(IntPtr ctx, IntPtr userData, ref POPS_SIndexingResult result);

    /// <summary>
    /// Same conversion as IndexingCreateCallbackImpl, kept as a separate method with its own
    /// delegate.
    /// </summary>
    [MonoPInvokeCallback(typeof(IndexingUpdateCallback))]
    static void IndexingUpdateCallbackImpl(IntPtr ctx, IntPtr taskId, ref POPS_SIndexingResult result)
    {
      var operation = (PopsApiAsyncResult)PopTask(taskId);
      if (result._Success == 1)
      {
        IndexingResult toRet = new IndexingResult();
        toRet.DocumentId = Marshal.PtrToStringAnsi(result._pDocumentID);
        toRet.Version = result._nVersion;
        operation.Result = toRet;
      }
      else
      {
        var message = Marshal.PtrToStringAnsi(result._pMessage);
        var error = new ApplicationException(message);
        operation.Result = error;
      }
      operation.SetCompleted();
    }

    #endregion BeginIndexingUpdate

    #region BeginIndexingDelete

    /// <summary>
    /// Deletion reports only a message and a flag.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    delegate void IndexingDeleteCallback(IntPtr ctx, IntPtr userData, ref POPS_SIndexingDeletionResult result);

    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SIndexingDeletionResult
    {
      public IntPtr _pMessage;
      public byte _Success;
    }

    /// <summary>
    /// Delete gives plain true.
    /// </summary>
    [MonoPInvokeCallback(typeof(IndexingDeleteCallback))]
    static void IndexingDeleteCallbackImpl(IntPtr ctx, IntPtr taskId, ref POPS_SIndexingDeletionResult result)
    {
      var operation = (PopsApiAsyncResult)PopTask(taskId);
      if (result._Success == 1)
      {
        operation.Result = true;
      }
      else
      {
        var message = Marshal.PtrToStringAnsi(result._pMessage);
        var error = new ApplicationException(message);
        operation.Result = error;
      }
      operation.SetCompleted();
    }

    #endregion BeginIndexingDelete

    #region Inventory

    #region Inventory/List

    /// <summary>
    /// Shared result struct for the list, owned-products, downloads and download-URL callbacks.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SInventoryResult
    {
      public IntPtr _pMessage;
      public byte _Success;
    }

    /// <summary>
    /// Four count-and-pointer pairs, one per collection. On a 64-bit process each count is padded
    /// to 8 bytes, 64 bytes in total.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SInventoryList
    {
      public int _nOwnedItemsCount;
      public IntPtr _pOwnedItems;
      public int _nBulkItemsCount;
      public IntPtr _pBulkItems;

      public int _nTimedItemsCount;
      public IntPtr _pTimedItems;

      public int _nStorageEntriesCount;
      public IntPtr _pStorageEntries;
    }

    /// <summary>
    /// Three LPStr fields; PtrToStructure follows each pointer and copies its text.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SOwnedItem
    {
      [MarshalAs(UnmanagedType.LPStr)]
      public string _pId;

      [MarshalAs(UnmanagedType.LPStr)]
      public string _pName;

      [MarshalAs(UnmanagedType.LPStr)]
      public string _pNameSpace;
    };

    /// <summary>
    /// Name, amount and namespace; the amount is an 8-byte double.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SBulkItem
    {
      [MarshalAs(UnmanagedType.LPStr)]
      public string _pName;

      [MarshalAs(UnmanagedType.R8)]
      public double _nAmount;

      [MarshalAs(UnmanagedType.LPStr)]
      public string _pNameSpace;
    };

    /// <summary>
    /// Six strings; the three time strings are parsed later with DateTime.Parse.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_STimedItem
    {
      [MarshalAs(UnmanagedType.LPStr)]
      public string _pId;

      [MarshalAs(UnmanagedType.LPStr)]
      public string _pName;

      [MarshalAs(UnmanagedType.LPStr)]
      public string _pStartTime;

      [MarshalAs(UnmanagedType.LPStr)]
      public string _pExpirationTime;

      [MarshalAs(UnmanagedType.LPStr)]
      public string _pTimestamp;

      [MarshalAs(UnmanagedType.LPStr)]
      public string _pNameSpace;
    };

    /// <summary>
    /// Key, value and namespace strings of one storage entry returned with the inventory.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SStorageEntry
    {
      [MarshalAs(UnmanagedType.LPStr)]
      public string _pKey;

      [MarshalAs(UnmanagedType.LPStr)]
      public string _pValue;

      [MarshalAs(UnmanagedType.LPStr)]
      public string _pNamespace;

    };

    /// <summary>
    /// Both the result and the list arrive by reference. The list is read only on success.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void InventoryListCallback(IntPtr ctx, IntPtr userData, ref POPS_SInventoryResult result, ref POPS_SInventoryList itemList);

    /// <summary>
    /// Base for inventory items that carry a name and a namespace. StorageEntry does not derive
    /// from it.
    /// </summary>
    public abstract class InventoryItem
    {
      public string Name;
      public string Namespace;
    }

    /// <summary>
    /// Each collection is an array produced by ConvertInventoryList and exposed as an ICollection.
    /// </summary>
    public class InventoryItems
    {
      public ICollection<OwnedItem> OwnedItems;
      public ICollection<BulkItem> BulkItems;
      public ICollection<TimedItem> TimedItems;
      public ICollection<StorageEntry> StorageEntries;
    }

    public class OwnedItem : InventoryItem
    {
      public string Id;
    }

    public class BulkItem : InventoryItem
    {
      public double Amount;
    }

    /// <summary>
    /// The three times are DateTime values produced by DateTime.Parse under the current culture's
    /// rules.
    /// </summary>
    public class TimedItem : InventoryItem
    {
      public string Id;
      public DateTime StartTime;
      public DateTime ExpirationTime;
      public DateTime Timestamp;
    }

    /// <summary>
    /// Plain key-value record; unlike the item classes it has no Name field.
    /// </summary>
    public class StorageEntry
    {
      public string Key;
      public string Value;
      public string Namespace;
    }

    /// <summary>
    /// All four collections come from one native list struct and are converted only on success.
    /// </summary>
    [MonoPInvokeCallback(typeof(InventoryListCallback))]
    static void InventoryListCallbackImpl(IntPtr ctx, IntPtr taskId, ref POPS_SInventoryResult result, ref POPS_SInventoryList itemList)
    {
      var operation = (PopsApiAsyncResult)PopTask(taskId);
      if (result._Success == 1)
      {
        // If conversion throws, SetCompleted below is never reached, and the task has already been
        // removed from the table.
        InventoryItems items = ConvertInventoryList(itemList);
        operation.Result = items;
      }
      else
      {
        var message = Marshal.PtrToStringAnsi(result._pMessage);
        var error = new ApplicationException(message);
        operation.Result = error;
      }
      operation.SetCompleted();
    }

    /// <summary>
    /// Each collection is read with its own count and pointer. A zero count yields an empty array
    /// without touching the pointer.
    /// </summary>
    private static InventoryItems ConvertInventoryList(POPS_SInventoryList toConvert)
    {
      InventoryItems toRet = new InventoryItems();

      // A count of 0 gives an empty array without reading the pointer. A negative count makes the
      // array allocation throw.
      POPS_SOwnedItem[] ownedItems = PtrToArrayOfStructs<POPS_SOwnedItem>(toConvert._pOwnedItems, toConvert._nOwnedItemsCount);
      // Map keeps order, so index i of the managed array matches native entry i.
      OwnedItem[] extOwnedItems = Map(ownedItems, IntToExtOwnedItem);

      POPS_SBulkItem[] bulkItems = PtrToArrayOfStructs<POPS_SBulkItem>(toConvert._pBulkItems, toConvert._nBulkItemsCount);
      BulkItem[] extBulkItems = Map(bulkItems, IntToExtBulkItem);

      POPS_STimedItem[] timedItems = PtrToArrayOfStructs<POPS_STimedItem>(toConvert._pTimedItems, toConvert._nTimedItemsCount);
      TimedItem[] extTimedItems = Map(timedItems, IntToExtTimedItem);

      POPS_SStorageEntry[] storageEntries = PtrToArrayOfStructs<POPS_SStorageEntry>(toConvert._pStorageEntries, toConvert._nStorageEntriesCount);
      StorageEntry[] extStorageEntries = Map(storageEntries, IntToExtStorageEntry);

      toRet.OwnedItems = extOwnedItems;
      toRet.BulkItems = extBulkItems;
      toRet.TimedItems = extTimedItems;
      toRet.StorageEntries = extStorageEntries;

      return toRet;
    }

    private static OwnedItem IntToExtOwnedItem(POPS_SOwnedItem toConvert)
    {
      OwnedItem toRet = new OwnedItem();
      toRet.Id = toConvert._pId;
      toRet.Name = toConvert._pName;
      toRet.Namespace = toConvert._pNameSpace;
      return toRet;
    }

    private static BulkItem IntToExtBulkItem(POPS_SBulkItem toConvert)
    {
      BulkItem toRet = new BulkItem();
      toRet.Amount = toConvert._nAmount;
      toRet.Name = toConvert._pName;
      toRet.Namespace = toConvert._pNameSpace;
      return toRet;
    }

    /// <summary>
    /// DateTime.Parse throws on a null or unparsable time string, and that exception is raised
    /// inside the native callback.
    /// </summary>
    private static TimedItem IntToExtTimedItem(POPS_STimedItem toConvert)
    {
      TimedItem toRet = new TimedItem();
      toRet.Id = toConvert._pId;
      toRet.Name = toConvert._pName;
      toRet.Namespace = toConvert._pNameSpace;
      // Parsed under the current culture's rules; text it cannot read raises FormatException.
      toRet.StartTime = DateTime.Parse(toConvert._pStartTime);
      toRet.ExpirationTime = DateTime.Parse(toConvert._pExpirationTime);
      toRet.Timestamp = DateTime.Parse(toConvert._pTimestamp);
      return toRet;
    }

    private static StorageEntry IntToExtStorageEntry(POPS_SStorageEntry toConvert)
    {
      StorageEntry toRet = new StorageEntry();
      toRet.Key = toConvert._pKey;
      toRet.Value = toConvert._pValue;
      toRet.Namespace = toConvert._pNamespace;
      return toRet;
    }

    #endregion Inventory/List

    #region Inventory/OwnedProducts

    /// <summary>
    /// Strings use the default marshalling for struct fields. Platforms is a nested native array
    /// converted with its own count.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SInventoryProduct
    {
      public string _pProductId;
      public string _pProductType;
      public string _pSku;
      public string _pTitle;
      /// <summary>
      /// Despite its p prefix, this is the int count of the platform array that follows.
      /// </summary>
      public int _pPlatformsCount;
      /// <summary>
      /// Pointer to the platform array, read with PtrToArrayOfStructs using the count above.
      /// </summary>
      public IntPtr _pPlatforms;
    }
    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SInventoryPlatform
    {
      /// <summary>
      /// Each platform is a single string pointer, so on a 64-bit process the array steps 8 bytes
      /// per entry.
      /// </summary>
      public string _pName;
    }
    /// <summary>
    /// Products arrive as a pointer and a count after the result, not inside a list struct.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void InventoryOwnedProductsCallback(IntPtr ctx, IntPtr taskId, ref POPS_SInventoryResult result, IntPtr products, int productsCount);
    [MonoPInvokeCallback(typeof(InventoryOwnedProductsCallback))]
    static void InventoryOwnedProductsCallbackImpl(IntPtr ctx, IntPtr taskId, ref POPS_SInventoryResult result, IntPtr products, int productsCount)
    {
      var operation = (PopsApiAsyncResult)PopTask(taskId);
      if (result._Success == 1) {
        // Each product is copied, and its nested platform array is copied inside IntToExtProduct.
        POPS_SInventoryProduct[] ownedProducts = PtrToArrayOfStructs<POPS_SInventoryProduct>(products, productsCount);
        OwnedProduct[] extResult = Map(ownedProducts, IntToExtProduct);
        // Result is an OwnedProduct array, which the End method must ask for.
        operation.Result = extResult;
      } else {
        var message = Marshal.PtrToStringAnsi(result._pMessage);
        var error = new ApplicationException(message);
        operation.Result = error;
      }
      operation.SetCompleted();

    }
    /// <summary>
    /// Converts one product and its platform list. A platform count of 0 yields an empty array.
    /// </summary>
    private static OwnedProduct IntToExtProduct(POPS_SInventoryProduct toConvert) {
      OwnedProduct product = new OwnedProduct();
      product.ProductId = toConvert._pProductId;
      product.ProductType = toConvert._pProductType;
      product.SKUID = toConvert._pSku;
      product.Title = toConvert._pTitle;
      POPS_SInventoryPlatform[] platforms = PtrToArrayOfStructs<POPS_SInventoryPlatform>(toConvert._pPlatforms, toConvert._pPlatformsCount);
      Platform[] extPlatforms = Map(platforms, IntToExtPlatform);
      product.Platforms = extPlatforms;
      return product;
    }
    private static Platform IntToExtPlatform(POPS_SInventoryPlatform toConvert) {
      Platform plat = new Platform();
      plat.Name = toConvert._pName;
      return plat;
    }
    /// <summary>
    /// Platforms defaults to an empty array, so it is never null on a new instance.
    /// </summary>
    public class OwnedProduct {
      public string ProductId;
      public string ProductType;
      public string SKUID;
      public string Title;
      public ICollection<Platform> Platforms = new Platform[0];
    }
    public class Platform {
      public string Name;
    }
    #endregion Inventory/OwnedProducts

    #region Inventory/Downloads

    /// <summary>
    /// Three string fields, marshalled by the default rules like the product struct.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SInventoryDownloadsEntry
    {
      public string _pSkuid;
      public string _pTitle;
      public string _pLabel;
    }
    /// <summary>
    /// Count then pointer; the count is padded to the pointer's alignment.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SInventoryDownloadsList
    {
      public int _nDownloadsCount;
      public IntPtr _pDownloads;
    }

    /// <summary>
    /// The downloads list struct arrives by reference after the result.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void InventoryDownloadsCallback(IntPtr ctx, IntPtr userData, ref POPS_SInventoryResult result, ref POPS_SInventoryDownloadsList downloadList);

    /// <summary>
    /// Managed copy of one downloadable entry.
    /// </summary>
    public class DownloadsEntry
    {
      public string SKUID;
      public string Title;
      public string Label;
    }

    [MonoPInvokeCallback(typeof(InventoryDownloadsCallback))]
    static void InventoryDownloadsCallbackImpl(IntPtr ctx, IntPtr taskId, ref POPS_SInventoryResult result, ref POPS_SInventoryDownloadsList itemList)
    {
      var operation = (PopsApiAsyncResult)PopTask(taskId);
      if (result._Success == 1)
      {
        // Read only on success. A count of 0 yields an empty DownloadsEntry array.
        POPS_SInventoryDownloadsEntry[] downloads = PtrToArrayOfStructs<POPS_SInventoryDownloadsEntry>(itemList._pDownloads, itemList._nDownloadsCount);
        DownloadsEntry[] extResult = Map(downloads, IntToExtDownload);
        operation.Result = extResult;
      }
      else
      {
        var message = Marshal.PtrToStringAnsi(result._pMessage);
        var error = new ApplicationException(message);
        operation.Result = error;
      }
      operation.SetCompleted();
    }
    private static DownloadsEntry IntToExtDownload(POPS_SInventoryDownloadsEntry toConvert)
    {
      DownloadsEntry toRet = new DownloadsEntry();
      toRet.SKUID = toConvert._pSkuid;
      toRet.Title = toConvert._pTitle;
      toRet.Label = toConvert._pLabel;
      return toRet;
    }
    #endregion Inventory/Downloads

    #region Inventory/GetDownloadUrl

    /// <summary>
    /// One string field holding the download URL.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SInventoryDownloadUrl
    {
      public string _pUrl;
    }

    /// <summary>
    /// The URL comes in its own struct after the result.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void InventoryGetDownloadUrlCallback(IntPtr ctx, IntPtr userData, ref POPS_SInventoryResult result, ref POPS_SInventoryDownloadUrl downloadUrl);

    /// <summary>
    /// new Uri throws UriFormatException for a malformed URL and ArgumentNullException for a null
    /// one.
    /// </summary>
    [MonoPInvokeCallback(typeof(InventoryGetDownloadUrlCallback))]
    static void InventoryGetDownloadUrlCallbackImpl(IntPtr ctx, IntPtr taskId, ref POPS_SInventoryResult result, ref POPS_SInventoryDownloadUrl downloadUrl)
    {
      var operation = (PopsApiAsyncResult)PopTask(taskId);
      if (result._Success == 1)
      {
        // The string becomes a Uri before it is stored. An exception here stops the callback
        // before SetCompleted.
        operation.Result = new Uri(downloadUrl._pUrl);
      }
      else
      {
        var message = Marshal.PtrToStringAnsi(result._pMessage);
        var error = new ApplicationException(message);
        operation.Result = error;
      }
      operation.SetCompleted();
    }
    #endregion Inventory/GetDownloadUrl

    #region Helpers

    /// <summary>
    /// Delegate taking one value and returning its converted form; every Map call passes one of the
    /// conversion methods.
    /// </summary>
    private delegate T2 MappableFunction<T1, T2>(T1 val);
    /// <summary>
    /// Array projection that keeps order and length. An empty source gives an empty result.
    /// </summary>
    private static U[] Map<T, U>(T[] source, MappableFunction<T, U> f)
    {
      // Allocated at the source length, so the output never grows or shrinks.
      U[] toRet = new U[source.Length];
      for (int i = 0; i < source.Length; i++)
      {
        // f is applied in index order; an exception from f stops the projection.
        toRet[i] = f(source[i]);
      }
      return toRet;
    }

    /// <summary>
    /// Copies count contiguous native structs starting at startPtr. Element i is read at startPtr +
    /// i * SizeOf(T). With count 0 the pointer is never dereferenced.
    /// </summary>
    private static T[] PtrToArrayOfStructs<T>(IntPtr startPtr, int count)
    {
      // A negative count makes this allocation throw; 0 gives an empty array.
      T[] result = new T[count];
      // Marshalled size including padding, not the managed size.
      int size = Marshal.SizeOf(typeof(T));

      for (int i = 0; i < count; i++)
      {
        // i times size is an int product added to the 64-bit address. For example, size 24 and i 3
        // read at startPtr plus 72.
        IntPtr entryPtr = new IntPtr(startPtr.ToInt64() + (i * size));
        // Each element is a separate managed copy, and its string fields are copied out of native
        // memory here.
        T entry = (T)Marshal.PtrToStructure(entryPtr, typeof(T));
        result[i] = entry;
      }
      return result;
    }

    #endregion Helpers

    #endregion Inventory

    #region Storage

    #region Storage/Read

    /// <summary>
    /// Message and flag for key-value reads.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SKVStorageReadResult
    {
      public IntPtr _pMessage;
      public byte _Success;
    }
    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SKVStorageReadList
    {
      /// <summary>
      /// Entry count followed by the pointer to the entries.
      /// </summary>
      public int _nStorageEntriesCount;
      public IntPtr _pStorageEntries;
    }
    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SKVStorageReadEntry
    {
      /// <summary>
      /// Three strings marshalled by the default struct rules; the timestamp is parsed during
      /// conversion.
      /// </summary>
      public string _pKey;
      public string _pValue;
      public string _pTimestamp;
    }

    /// <summary>
    /// The list struct follows the result and is read only on success.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void KVStorageReadCallback(IntPtr ctx, IntPtr taskId, ref POPS_SKVStorageReadResult result, ref POPS_SKVStorageReadList storageList);

    /// <summary>
    /// Managed key-value entry with a parsed timestamp.
    /// </summary>
    public class StorageReadEntry
    {
      public string Key;
      public string Value;
      public DateTime Timestamp;
    }

    /// <summary>
    /// Key-value reads give StorageReadEntry items. Each timestamp goes through DateTime.Parse,
    /// which throws on bad input.
    /// </summary>
    [MonoPInvokeCallback(typeof(KVStorageReadCallback))]
    static void StorageReadCallbackImpl(IntPtr ctx, IntPtr taskId, ref POPS_SKVStorageReadResult result, ref POPS_SKVStorageReadList storageList)
    {
      var operation = (PopsApiAsyncResult)PopTask(taskId);
      if (result._Success == 1)
      {
        // An empty list gives an empty StorageReadEntry array.
        POPS_SKVStorageReadEntry[] entries = PtrToArrayOfStructs<POPS_SKVStorageReadEntry>(storageList._pStorageEntries, storageList._nStorageEntriesCount);
        StorageReadEntry[] extEntries = Map(entries, IntToExtKVStorageReadEntry);
        operation.Result = extEntries;
      }
      else
      {
        var message = Marshal.PtrToStringAnsi(result._pMessage);
        var error = new ApplicationException(message);
        operation.Result = error;
      }
      operation.SetCompleted();
    }
    private static StorageReadEntry IntToExtKVStorageReadEntry(POPS_SKVStorageReadEntry toConvert)
    {
      StorageReadEntry toRet = new StorageReadEntry();
      toRet.Key = toConvert._pKey;
      toRet.Value = toConvert._pValue;
      // Throws FormatException for text it cannot parse and ArgumentNullException for a null
      // timestamp, inside the callback.
      toRet.Timestamp = DateTime.Parse(toConvert._pTimestamp);
      return toRet;
    }

    #endregion Storage/Read

    #region Storage/KVStorageCallback

    /// <summary>
    /// Unlike the other result structs, the message is marshalled straight to a string, so the
    /// failure branch uses it without PtrToStringAnsi.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SKVStorageResult
    {
      /// <summary>
      /// LPStr: the marshaller copies the native text into this string, null when the pointer is
      /// zero.
      /// </summary>
      [MarshalAs(UnmanagedType.LPStr)]
      public string _pMessage;
      /// <summary>
      /// U1 states the one-byte size of the flag explicitly.
      /// </summary>
      [MarshalAs(UnmanagedType.U1)]
      public byte _Success;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void KVStorageCallback(IntPtr ctx, IntPtr userData, ref POPS_SKVStorageResult result);

    /// <summary>
    /// Completes with true, or with an ApplicationException built from the already-marshalled
    /// message string.
    /// </summary>
    [MonoPInvokeCallback(typeof(KVStorageCallback))]
    static void KVStorageCallbackImpl(IntPtr ctx, IntPtr taskId, ref POPS_SKVStorageResult result)
    {
      var operation = (PopsApiAsyncResult)PopTask(taskId);
      if (result._Success == 1)
      {
        operation.Result = true;
      }
      else
      {
        var message = result._pMessage;
        var error = new ApplicationException(message);
        operation.Result = error;
      }
      operation.SetCompleted();
    }
    #endregion Storage/KVStorageCallback

    #endregion Storage

    #region BeginTaskPool

    /// <summary>
    /// One lock object guards outstandingTasks for every wrapper instance, because the dictionary
    /// is static and native callbacks reach it through static methods.
    /// </summary>
    private static object semaphore = Guid.NewGuid();
    /// <summary>
    /// Maps each task id handed to the native library as user data to the PopsApiAsyncResult
    /// waiting for that reply. Entries are added by PushTask and removed by PopTask.
    /// </summary>
    private static Dictionary<IntPtr, object> outstandingTasks = new Dictionary<IntPtr, object>();

    /// <summary>
    /// Incremented under semaphore in PushTask. It starts at 0, so the first id is 1, and
    /// IntPtr.Zero is not issued before the counter wraps past int.MaxValue.
    /// </summary>
    private static int taskCounter = 0;

    /// <summary>
    /// Registers an operation and returns its key, which is passed to the native call as pUserData
    /// or userData. The key is the incremented counter turned into an IntPtr, so the third push in
    /// the process returns IntPtr 3, whichever instance makes it. It is a lookup key only and
    /// never points to memory.
    /// </summary>
    private IntPtr PushTask(object toPush)
    {
      // The same lock guards both the counter and the table, so concurrent Begin calls on
      // different threads get distinct ids.
      lock (semaphore)
      {
        taskCounter++;
        // Logged inside the lock, so the external logger runs while the lock is held.
        Log("Pushing task: " + taskCounter);
        IntPtr taskId = new IntPtr(taskCounter);
        // The indexer assignment overwrites rather than throws if the key is already present.
        outstandingTasks[taskId] = toPush;
        // Returned after the entry is stored, so native code never receives an id whose entry is
        // missing.
        return taskId;
      }
    }

    /// <summary>
    /// Every native result callback starts here. The entry is removed, so each task id is answered
    /// once. A second callback with the same id, or one whose id was never pushed, throws
    /// KeyNotFoundException inside the native callback.
    /// </summary>
    private static object PopTask(IntPtr taskId)
    {
      // ToInt32 is enough for logging because ids come from an int counter.
      Log("Popping task: " + taskId.ToInt32());
      // Same static lock as PushTask, so a pop on the callback thread is serialized with pushes on
      // caller threads.
      lock (semaphore)
      {
        // The indexer throws KeyNotFoundException for an unknown id, before Remove runs.
        var result = outstandingTasks[taskId];
        outstandingTasks.Remove(taskId);
        return result;
      }
    }

    /// <summary>
    /// Shared body of every EndXxx method. It throws InvalidOperationException if called before the
    /// callback has run. A failure that a callback stored as an ApplicationException is rethrown
    /// here, on the caller's thread. Otherwise the stored result is cast to T, so asking for the
    /// wrong T gives InvalidCastException.
    /// </summary>
    private T EndGenericAsyncCall<T>(IAsyncResult res)
    {
      // A cast rather than as, so passing an IAsyncResult that is not a PopsApiAsyncResult throws
      // InvalidCastException.
      var operation = (PopsApiAsyncResult)res;
      // IsCompleted is set by the SetCompleted call at the end of each callback.
      if (!operation.IsCompleted)
      {
        throw new InvalidOperationException("Async operation not yet finished.");
      }
      // Callbacks report failure by storing the exception as the Result instead of throwing, since
      // throwing across the native boundary would not reach the caller.
      if (operation.Result is ApplicationException)
      {
        // The stored exception object is thrown as it is, so repeated End calls on the same result
        // throw the same instance.
        throw (ApplicationException)operation.Result;
      }
      // Value types such as bool are unboxed from the stored object, and a struct such as
      // LegalDocument comes back as a copy.
      return (T)operation.Result;
    }
    #endregion BeginTaskPool

    #region BeginUpdateMethods

    /// <summary>
    /// Processes queued native work and invokes pending callbacks on the calling thread.
    /// </summary>
    [DllImport("pops_api", CallingConvention = CallingConvention.Cdecl)]
    private static extern void POPS_RunCallbacks(IntPtr ctx);

    /// <summary>
    /// Lets the native library deliver queued results. Callbacks run on the thread that calls this
    /// method, so a game that passes runUpdateThread = false must call it regularly or no Begin
    /// operation ever completes.
    /// </summary>
    public void Update()
    {
      // ctx must still be live; Dispose stops timer-driven calls before it shuts the context down.
      POPS_RunCallbacks(ctx);
    }

    #region UpdateTimer
    /// <summary>
    /// Polls the native library every 100 ms. With AutoReset off the timer fires once, and
    /// OnTimeoutUpdate restarts it only after Update returns. Two POPS_RunCallbacks calls from the
    /// timer therefore never overlap, even if one runs longer than the interval.
    /// </summary>
    private void StartTimer()
    {
      // Holding updateLock keeps a concurrent StopTimer from running while the timer field is
      // replaced.
      lock (updateLock)
      {
        // Create a timer with a interval.
        updateTimer = new System.Timers.Timer(100);

        // Hook up the Elapsed event for the timer. 
        updateTimer.Elapsed += OnTimeoutUpdate;

        // Setting AutoReset to true would let Elapsed fire again while a previous Update is still
        // inside native code.
        updateTimer.AutoReset = false;

        // Starts the countdown; the first Elapsed event comes after 100 ms.
        updateTimer.Enabled = true;
      }
    }

    /// <summary>
    /// Clears runTimedUpdates under the same lock that OnTimeoutUpdate holds. Once this returns, no
    /// timer tick can start another Update, and a tick already waiting on the lock sees the flag
    /// cleared and does nothing.
    /// </summary>
    private void StopTimer()
    {
      // Taking updateLock waits for an Update already running inside OnTimeoutUpdate to finish.
      lock (updateLock)
      {
        runTimedUpdates = false;
        // Release timer
        if (updateTimer != null)
        {
          // The null check covers instances built with runUpdateThread false, which never create a
          // timer.
          updateTimer.Stop();
          updateTimer.Dispose();
        }
      }
    }

    /// <summary>
    /// Runs on a thread-pool thread, so with runUpdateThread every native result callback, and
    /// every SetCompleted, happens off the Unity main thread.
    /// </summary>
    private void OnTimeoutUpdate(object source, ElapsedEventArgs e)
    {
      // The lock serializes ticks with StopTimer.
      lock (updateLock)
      {
        if (runTimedUpdates)
        {
          // Re-arms the one-shot timer only while updates are still wanted, even when a result
          // callback threw; this restart is what keeps polling going.
          try
          {
            // Runs POPS_RunCallbacks on this timer thread, so result callbacks and SetCompleted
            // happen here.
            Update();
          }
          finally
          {
            // Restarting the one-shot timer schedules the next tick 100 ms after this one
            // finishes, not 100 ms after it began.
            updateTimer.Start();
          }
        }
      }
    }
    #endregion UpdateTimer

    #region Dispose

    /// <summary>
    /// Releases the native context; ctx must not be used afterwards.
    /// </summary>
    [DllImport("pops_api", CallingConvention = CallingConvention.Cdecl)]
    private static extern void POPS_Shutdown(IntPtr ctx);

    /// <summary>
    /// Null when the wrapper was built with runUpdateThread false.
    /// </summary>
    private System.Timers.Timer updateTimer;
    /// <summary>
    /// Per-instance lock for the timer and runTimedUpdates, separate from the static task-table
    /// lock.
    /// </summary>
    private object updateLock = new object();
    /// <summary>
    /// False until the constructor starts the timer, and false again after StopTimer.
    /// </summary>
    private bool runTimedUpdates;

    /// <summary>
    /// The timer is stopped before POPS_Shutdown so no POPS_RunCallbacks runs against a context
    /// that is shutting down.
    /// </summary>
    public void Dispose()
    {
      // Stopping first waits for any running timer Update, so shutdown does not overlap it.
      StopTimer();
      POPS_Shutdown(ctx);
      // Blocks the calling thread for one second after shutdown before logging completion.
      Thread.Sleep(1000);
      Log("Shutdown complete");
    }

    #endregion Dispose

    #endregion BeginUpdateMethods

    #region Internal vars

    /// <summary>
    /// Keeps the native log delegate reachable for the lifetime of this instance.
    /// </summary>
    private InternalLogCallback ilc;

    /// <summary>
    /// Set once in the constructor from POPS_Initialize and passed to every native call.
    /// </summary>
    private readonly IntPtr ctx;

    /// <summary>
    /// Each field below holds one callback delegate for the lifetime of the instance; native code
    /// only receives function pointers made from them.
    /// </summary>
    private FeedCallback _FeedCallback;
    private AccountCreateCallback _AccountCreateCallback;
    private AccountLoginCallback _AccountLoginCallback;
    private AccountIsOnlineCallback _AccountIsOnlineCallback;
    private AccountConnectCallback _AccountConnectCallback;
    private AccountGetDetailsCallback _AccountGetDetailsCallback;
    private AccountResetPasswordCallback _AccountResetPasswordCallback;
    private AccountConnectionsCallback _AccountConnectionsCallback;
    private InvalidateLoginTokenCallback _InvalidateLoginTokenCallback;
    private AchievementsSendCallback _AchievementsSendCallback;
    private AchievementsStoreToDiskCallback _AchievementsStoreToDiskCallback;
    private AchievementsGetCallback _AchievementsGetCallback;
    private AchievementsListCallback _AchievementsListCallback;
    private IndexingCreateCallback _IndexingCreateCallback;
    private IndexingUpdateCallback _IndexingUpdateCallback;
    private IndexingDeleteCallback _IndexingDeleteCallback;
    private FetchLegalDocumentCallback _FetchLegalDocumentCallback;
    private FileStorageSaveCallback _FileStorageSaveCallback;
    /// <summary>
    /// Upload and download reuse the save and read delegate types with different implementations.
    /// </summary>
    private FileStorageSaveCallback _FileStorageUploadCallback;
    private FileStorageListCallback _FileStorageListCallback;
    private FileStorageReadCallback _FileStorageReadCallback;
    private FileStorageReadCallback _FileStorageDownloadCallback;
    private FileStorageDeleteCallback _FileStorageDeleteCallback;
    /// <summary>
    /// The social fields point at the same methods as the game profile fields.
    /// </summary>
    private GameProfileRetrieveCallback _GameProfileRetrieveCallback;
    private GameProfileRetrieveCallback _SocialProfileRetrieveCallback;
    private GameProfileCallback _GameProfileCallback;
    private GameProfileCallback _SocialProfileCallback;
    private InventoryListCallback _InventoryListCallback;
    private InventoryOwnedProductsCallback _InventoryOwnedProductsCallback;
    private InventoryDownloadsCallback _InventoryDownloadsCallback;
    private InventoryGetDownloadUrlCallback _InventoryGetDownloadUrlCallback;
    private KVStorageCallback _KVStorageCallback;
    private KVStorageReadCallback _KVStorageReadCallback;
    private AppStatsCallback _AppStatsCallback;
    private AppStatsGetCallback _AppStatsGetCallback;
    private GetAppChildrenCallback _GetAppChildrenCallback;
    private NewsletterCallback _NewsletterCallback;
    private AccountAddCredentialsCallback _AccountAddCredentialsCallback;
    private AccountAddEmailCallback _AccountAddEmailCallback;
    private AccountUpdateDetailsCallback _AccountUpdateDetailsCallback;
    private AccountMergeShadowCallback _AccountMergeShadowCallback;
    private AccountGetMergeStatusCallback _AccountGetMergeStatusCallback;
    private SocialCallback _SocialCallback;
    private SocialAddFriendCallback _SocialAddFriendCallback;
    private SocialRemoveFriendCallback _SocialRemoveFriendCallback;
    private SocialRespondToFriendRequestCallback _SocialRespondToFriendRequestCallback;
    private SocialRemoveOutgoingFriendRequestCallback _SocialRemoveOutgoingFriendRequestCallback;
    private SocialGetOpenFriendRequestsCallback _SocialGetOpenFriendRequestsCallback;
    private SocialGetFriendsListCallback _SocialGetFriendsListCallback;
    private SocialJoinRoomCallback _SocialJoinRoomCallback;
    private SocialLeaveRoomCallback _SocialLeaveRoomCallback;
    /// <summary>
    /// File hook delegates, copied into the POPS_SFileIO table by InitFileIO.
    /// </summary>
    private FileOpen _FileOpenCallback;
    private FileRead _FileReadCallback;
    private FileWrite _FileWriteCallback;
    private FileSeek _FileSeekCallback;
    private FileTell _FileTellCallback;
    private FileClose _FileCloseCallback;


    #endregion Internal vars

    #region DllImports
    /// <summary>
    /// The native entry point that creates the context used by every other call.
    /// </summary>
    [DllImport(POPS_API_DLL, CallingConvention = CallingConvention.Cdecl)]
    static extern IntPtr POPS_Initialize(ref POPS_SConfig conf);

    /// <summary>
    /// Most imports repeat the literal pops_api; this constant names the same library.
    /// </summary>
    private const string POPS_API_DLL = "pops_api";

    #endregion DllImports

    #region helpers
    /// <summary>
    /// Size of every fixed name buffer: bytes for ByValArray fields and characters for ByValTStr
    /// fields.
    /// </summary>
    private const int POPS_MAX_NAME = 256;
    /// <summary>
    /// Size of each telemetry key and value buffer, terminator included.
    /// </summary>
    private const int POPS_TELEMETRY_KEYVALUE_SIZE = 128;

    /// <summary>
    /// UTF-8 is used both to encode buffers in makeArray and to decode the social name buffers.
    /// </summary>
    private static Encoding enc = Encoding.UTF8;
    /// <summary>
    /// Converts a string into a fixed 256-byte, zero-padded UTF-8 buffer for ByValArray fields. A
    /// null or empty string gives null instead of a buffer.
    /// </summary>
    private static byte[] makeArray(string text, int len = POPS_MAX_NAME)
    {
      // Empty and null both map to null, so an empty string is never sent as a zero-filled buffer.
      if (text == null || text.Length == 0) return null;
      // Fresh zero-filled buffer, so every byte past the copied text is zero.
      byte[] arr = new byte[len];
      // The whole string is encoded before truncation.
      var bytes = enc.GetBytes(text);
      // At most len - 1 bytes are copied, so the last byte always stays zero as a terminator. A
      // 300-byte UTF-8 string keeps its first 255 bytes and byte 255 stays 0. The cut is by bytes,
      // so a multi-byte character at the boundary can be split.
      var truncatedLength = Math.Min(len - 1, bytes.Length);
      Array.Copy(bytes, arr, truncatedLength);
      return arr;
    }

    #region Logging

    /// <summary>
    /// Public signature for the caller's log function; it receives plain managed strings.
    /// </summary>
    public delegate void LogCallback(string message);

    /// <summary>
    /// Static, so the log function passed to the most recently constructed wrapper is used by all
    /// static callbacks and by Log.
    /// </summary>
    private static LogCallback extLogger = null;

    /// <summary>
    /// Native log calls pass user data, then the context, then the message as an ANSI string.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    delegate void InternalLogCallback(IntPtr userData, IntPtr ctx, string message);

    /// <summary>
    /// Receives native log lines. It does nothing when no external logger was supplied.
    /// </summary>
    [MonoPInvokeCallback(typeof(InternalLogCallback))]
    static void LogCallbackImpl(IntPtr userData, IntPtr ctx, string message)
    {
      // Reads the static logger at call time, so a logger supplied to a later instance takes over.
      if (extLogger == null) return;
      extLogger(message);
    }

    /// <summary>
    /// Used by the wrapper's own methods, with the same null check as the native log path.
    /// </summary>
    private static void Log(string message)
    {
      if (extLogger == null) return;
      extLogger(message);
    }
    #endregion Logging

    #endregion helpers

    #region BeginAccountGetDetails

    /// <summary>
    /// Message, flag and two pointers to separately laid-out account structs.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SAccountGetDetailsResult
    {
      public IntPtr _pMessage;
      public byte _Success;
      public IntPtr _pAccount;
      public IntPtr _pAccountDetails;
    }

    /// <summary>
    /// Email pointer, verification byte, then the creation date, referer and source pointers.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SAccountGetDetailsAccount
    {
      public IntPtr _pEmail;
      /// <summary>
      /// Despite its p prefix, this is a byte flag compared with 1.
      /// </summary>
      public byte _pIsEmailVerified;
      public IntPtr _pCreationDate;
      public IntPtr _pReferer;
      public IntPtr _pSource;
    }


    /// <summary>
    /// Eleven string pointers in native order.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SAccountGetDetailsAccountDetails
    {
      public IntPtr _pFirstName;
      public IntPtr _pLastName;
      public IntPtr _pAddressLine1;
      public IntPtr _pAddressLine2;
      public IntPtr _pCity;
      public IntPtr _pState;
      public IntPtr _pZipCode;
      public IntPtr _pCountry;
      public IntPtr _pPhone;
      public IntPtr _pLanguage;
      public IntPtr _pDateOfBirth;
    }

    /// <summary>
    /// Value type whose fields are filled one by one inside the callback.
    /// </summary>
    public struct AccountGetDetailsAccount
    {
      public string Email;
      public bool IsEmailVerified;
      public string CreationDate;
      public string Referer;
      public string Source;
    }

    public struct AccountGetDetailsAccountDetails
    {
      public string FirstName;
      public string LastName;
      public string AddressLine1;
      public string AddressLine2;
      public string City;
      public string State;
      public string ZipCode;
      public string Country;
      public string Phone;
      public string Language;
      public string DateOfBirth;
    }

    /// <summary>
    /// Groups the two value-type parts; both are copied when the result is unboxed.
    /// </summary>
    public struct AccountGetDetailsResult
    {
      public AccountGetDetailsAccount Account;
      public AccountGetDetailsAccountDetails AccountDetails;
    }

    /// <summary>
    /// The two nested structs are dereferenced only on success, through the pointers in the result.
    /// </summary>
    [MonoPInvokeCallback(typeof(AccountGetDetailsCallback))]
    static void AccountGetDetailsImpl(IntPtr ctx, IntPtr taskId, ref POPS_SAccountGetDetailsResult result)
    {
      var operation = (PopsApiAsyncResult)PopTask(taskId);
      if (result._Success == 1)
      {
        // A local struct, so its nested struct fields can be assigned member by member.
        var details = new AccountGetDetailsResult();
        // Copies the account struct that the pointer refers to; the details struct is copied the
        // same way next.
        var account = (POPS_SAccountGetDetailsAccount)Marshal.PtrToStructure(result._pAccount, typeof(POPS_SAccountGetDetailsAccount));
        var accountDetails = (POPS_SAccountGetDetailsAccountDetails)Marshal.PtrToStructure(result._pAccountDetails, typeof(POPS_SAccountGetDetailsAccountDetails));
        details.Account.Email = Marshal.PtrToStringAnsi(account._pEmail);
        // Verified only when the byte is exactly 1.
        details.Account.IsEmailVerified = account._pIsEmailVerified == 1;
        details.Account.CreationDate = Marshal.PtrToStringAnsi(account._pCreationDate);
        details.Account.Referer = Marshal.PtrToStringAnsi(account._pReferer);
        details.Account.Source = Marshal.PtrToStringAnsi(account._pSource);
        details.AccountDetails.FirstName = Marshal.PtrToStringAnsi(accountDetails._pFirstName);
        details.AccountDetails.LastName = Marshal.PtrToStringAnsi(accountDetails._pLastName);
        details.AccountDetails.AddressLine1 = Marshal.PtrToStringAnsi(accountDetails._pAddressLine1);
        details.AccountDetails.AddressLine2 = Marshal.PtrToStringAnsi(accountDetails._pAddressLine2);
        details.AccountDetails.City = Marshal.PtrToStringAnsi(accountDetails._pCity);
        details.AccountDetails.State = Marshal.PtrToStringAnsi(accountDetails._pState);
        details.AccountDetails.ZipCode = Marshal.PtrToStringAnsi(accountDetails._pZipCode);
        details.AccountDetails.Country = Marshal.PtrToStringAnsi(accountDetails._pCountry);
        details.AccountDetails.Phone = Marshal.PtrToStringAnsi(accountDetails._pPhone);
        details.AccountDetails.Language = Marshal.PtrToStringAnsi(accountDetails._pLanguage);
        details.AccountDetails.DateOfBirth = Marshal.PtrToStringAnsi(accountDetails._pDateOfBirth);

        // Result is a boxed AccountGetDetailsResult.
        operation.Result = details;
      }
      else
      {
        // On failure the exception is built from the message pointer alone.
        operation.Result = new ApplicationException(Marshal.PtrToStringAnsi(result._pMessage));
      }
      operation.SetCompleted();
    }
    #endregion BeginAccountGetDetails

    #region BeginAccountResetPassword

    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SAccountResetPasswordResult
    {
      public IntPtr _pMessage;
      public byte _Success;
    }

    /// <summary>
    /// Completes with true or an ApplicationException.
    /// </summary>
    [MonoPInvokeCallback(typeof(AccountResetPasswordCallback))]
    static void AccountResetPasswordImpl(IntPtr ctx, IntPtr taskId, ref POPS_SAccountResetPasswordResult result)
    {
      var operation = (PopsApiAsyncResult)PopTask(taskId);
      if (result._Success == 1)
      {
        operation.Result = true;
      }
      else
      {
        var error = new ApplicationException(Marshal.PtrToStringAnsi(result._pMessage));
        operation.Result = error;
      }
      operation.SetCompleted();
    }
    #endregion BeginAccountResetPassword

    #region Account Connections

    /// <summary>
    /// Message and success flag for the connections query.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SAccountConnectionsResult
    {
      public IntPtr message;
      public byte success;
    };

    /// <summary>
    /// Managed connection record. Every field is a string copied from native memory, timestamps
    /// included.
    /// </summary>
    public struct Connection
    {
      public string AccountId;
      public string Universe;
      public string UserId;
      public string Timestamp;
      public string Token;
      public string TokenExpiration;
    }

    /// <summary>
    /// Six string pointers, 48 bytes on a 64-bit process.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SConnectionEntry
    {
      public IntPtr _pAccountId;

      public IntPtr _pUniverse;

      public IntPtr _pUserId;

      public IntPtr _pTimestamp;

      public IntPtr _pToken;

      public IntPtr _pTokenExpiration;
    }

    /// <summary>
    /// On success the entries become a list of Connection values. The log line prints the pointer
    /// value, not the text.
    /// </summary>
    [MonoPInvokeCallback(typeof(AccountConnectionsCallback))]
    static void AccountConnectionsImpl(IntPtr ctx, IntPtr taskId, IntPtr pEntries, int nEntriesCount, ref POPS_SAccountConnectionsResult result)
    {
      var operation = (PopsApiAsyncResult)PopTask(taskId);
      if (result.success == 1)
      {
        // Entries are converted only when the flag is 1.
        operation.Result = IntPtrToConnectionList(pEntries, nEntriesCount);
      }
      else
      {
        Log("Account connections failed with message: " + result.message);
        // The exception carries the decoded message text.
        var error = new ApplicationException(Marshal.PtrToStringAnsi(result.message));
        operation.Result = error;
      }
      operation.SetCompleted();
    }

    /// <summary>
    /// Steps through the native array by element size and copies each string field. A zero pointer
    /// becomes null.
    /// </summary>
    private static ICollection<Connection> IntPtrToConnectionList(IntPtr entries, int count)
    {
      // A fresh list; a count of 0 or less returns it empty.
      List<Connection> toRet = new List<Connection>();

      // Marshalled size of one entry, recomputed on each call.
      var arrayElementSize = Marshal.SizeOf(typeof(POPS_SConnectionEntry));
      for (int i = 0; i < count; i++)
      {
        // For example, the third entry (i = 2) is read at entries plus 96 on a 64-bit process.
        var elementPtr = new IntPtr(entries.ToInt64() + arrayElementSize * i);

        var entryStruct = (POPS_SConnectionEntry)Marshal.PtrToStructure(elementPtr, typeof(POPS_SConnectionEntry));

        var convertedEntry = new Connection();
        // Each PtrToStringAnsi copies text up to its null terminator.
        convertedEntry.AccountId = Marshal.PtrToStringAnsi(entryStruct._pAccountId);
        convertedEntry.Universe = Marshal.PtrToStringAnsi(entryStruct._pUniverse);
        convertedEntry.UserId = Marshal.PtrToStringAnsi(entryStruct._pUserId);
        convertedEntry.Timestamp = Marshal.PtrToStringAnsi(entryStruct._pTimestamp);
        convertedEntry.Token = Marshal.PtrToStringAnsi(entryStruct._pToken);
        convertedEntry.TokenExpiration = Marshal.PtrToStringAnsi(entryStruct._pTokenExpiration);
        toRet.Add(convertedEntry);
      }
      return toRet;
    }

    #endregion Account Connetions

    #region BeginAccountCreateShadow
    /// <summary>
    /// Shares the account-create callback, so it also completes with a bool.
    /// </summary>
    public IAsyncResult BeginAccountCreateShadow(string deviceId, string idType, string sourceService = null)
    {
      var operation = new PopsApiAsyncResult();
      var taskId = PushTask(operation);

      // Three inline buffers filled through makeArray.
      var desc = new POPS_SCreateShadowAccountDesc();
      desc._DeviceId = makeArray(deviceId);
      desc._IdType = makeArray(idType);
      // sourceService is optional; null or empty leaves the buffer null.
      desc._SourceService = makeArray(sourceService);

      // Completes through AccountCreateCallbackImpl, as a full account creation does.
      POPS_AccountCreateShadow(ctx, ref desc, taskId, _AccountCreateCallback);
      return operation;
    }

    public bool EndAccountCreateShadow(IAsyncResult res)
    {
      return EndGenericAsyncCall<bool>(res);
    }
    #endregion BeginAccountCreateShadow

    #region Account Merge Shadow

    /// <summary>
    /// _pTaskId is a string pointer from the merge request. It is unrelated to the integer ids of
    /// the task table.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SAccountMergeShadowResult
    {
      public IntPtr _pTaskId;
      public IntPtr _pMessage;
      public byte _Success;
    }

    /// <summary>
    /// On success the result is the string behind _pTaskId, not a bool.
    /// </summary>
    [MonoPInvokeCallback(typeof(AccountMergeShadowCallback))]
    static void AccountMergeShadowCallbackImpl(IntPtr ctx, IntPtr taskId, ref POPS_SAccountMergeShadowResult result)
    {
      var operation = (PopsApiAsyncResult)PopTask(taskId);
      if (result._Success == 1)
      {
        // The merge task string is copied into a managed string and becomes the Result.
        operation.Result = Marshal.PtrToStringAnsi(result._pTaskId);
      }
      else
      {
        var message = Marshal.PtrToStringAnsi(result._pMessage);
        var error = new ApplicationException(message);
        operation.Result = error;
      }
      operation.SetCompleted();
    }

    #endregion Account Merge Shadow

    #region BeginAccountLinkShadow

    /// <summary>
    /// Completes with true or an ApplicationException.
    /// </summary>
    [MonoPInvokeCallback(typeof(AccountAddCredentialsCallback))]
    static void AccountAddCredentialsCallbackImpl(IntPtr ctx, IntPtr taskId, ref POPS_SAccountAddCredentialsResult result)
    {
      var operation = (PopsApiAsyncResult)PopTask(taskId);

      if (result._Success == 1)
      {
        operation.Result = true;
      }
      else
      {
        var message = Marshal.PtrToStringAnsi(result._pMessage);
        var error = new ApplicationException(message);
        operation.Result = error;
      }

      operation.SetCompleted();
    }

    [MonoPInvokeCallback(typeof(AccountAddEmailCallback))]
    static void AccountAddEmailCallbackImpl(IntPtr ctx, IntPtr taskId, ref POPS_SAccountAddEmailResult result)
    {
      var operation = (PopsApiAsyncResult)PopTask(taskId);

      if (result._Success == 1)
      {
        operation.Result = true;
      }
      else
      {
        var message = Marshal.PtrToStringAnsi(result._pMessage);
        var error = new ApplicationException(message);
        operation.Result = error;
      }

      operation.SetCompleted();
    }

    /// <summary>
    /// Message and flag. It is declared after the callbacks that use it, which does not matter
    /// within a class.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SAccountAddCredentialsResult
    {
      public IntPtr _pMessage;
      public byte _Success;
    }

    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SAccountAddEmailResult
    {
      public IntPtr _pMessage;
      public byte _Success;
    }

    #endregion BeginAccountLinkShadow

    #region AccountAddCredentials

    /// <summary>
    /// Same message-and-flag shape as the other account results.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    delegate void AccountAddCredentialsCallback(IntPtr ctx, IntPtr userData, ref POPS_SAccountAddCredentialsResult result);

    #endregion AccountAddCredentials

    #region AccountAddEmail

    /// <summary>
    /// Same shape as the add-credentials callback.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    delegate void AccountAddEmailCallback(IntPtr ctx, IntPtr userData, ref POPS_SAccountAddEmailResult result);

    #endregion AccountAddEmail

    #region AccountUpdateDetails

    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SAccountUpdateDetailsResult
    {
      public IntPtr _pMessage;
      public byte _Success;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    delegate void AccountUpdateDetailsCallback(IntPtr ctx, IntPtr userData, ref POPS_SAccountUpdateDetailsResult result);

    [MonoPInvokeCallback(typeof(AccountUpdateDetailsCallback))]
    static void AccountUpdateDetailsCallbackImpl(IntPtr ctx, IntPtr taskId, ref POPS_SAccountUpdateDetailsResult result)
    {
      var operation = (PopsApiAsyncResult)PopTask(taskId);
      if (result._Success == 1)
      {
        operation.Result = true;
      }
      else
      {
        var message = Marshal.PtrToStringAnsi(result._pMessage);
        var error = new ApplicationException(message);
        operation.Result = error;
      }
      operation.SetCompleted();
    }

    #endregion

    #region AccountGetMergeStatus

    /// <summary>
    /// Merge shadow completes with a string, so its End method must ask for string.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    delegate void AccountMergeShadowCallback(IntPtr ctx, IntPtr userData, ref POPS_SAccountMergeShadowResult result);

    /// <summary>
    /// The result struct is passed by reference and read on both paths.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    delegate void AccountGetMergeStatusCallback(IntPtr ctx, IntPtr pUserData, ref POPS_SAccountGetMergeStatusResult pResult);

    /// <summary>
    /// Value type holding the status and status message strings.
    /// </summary>
    public struct AccountGetMergeStatusResult
    {
      public string Status;
      public string StatusMessage;
    }

    /// <summary>
    /// Gives the merge status and status message as strings.
    /// </summary>
    [MonoPInvokeCallback(typeof(AccountGetMergeStatusCallback))]
    static void AccountGetMergeStatusCallbackImpl(IntPtr ctx, IntPtr taskId, ref POPS_SAccountGetMergeStatusResult result)
    {
      var operation = (PopsApiAsyncResult)PopTask(taskId);
      if (result._Success == 1)
      {
        var status = new AccountGetMergeStatusResult();
        // Status and status message are copied only on success.
        status.Status = Marshal.PtrToStringAnsi(result._pStatus);
        status.StatusMessage = Marshal.PtrToStringAnsi(result._pStatusMessage);
        operation.Result = status;
      }
      else
      {
        var message = Marshal.PtrToStringAnsi(result._pMessage);
        var error = new ApplicationException(message);
        operation.Result = error;
      }
      operation.SetCompleted();
    }

    #endregion AccountGetMergeStatus

    #region Achievements

    #region BeginAchievementsSend
    /// <summary>
    /// Send and store-to-disk share the achievements result struct.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    delegate void AchievementsSendCallback(IntPtr ctx, IntPtr pUserData, ref POPS_SAchievementsResult pResult);
    /// <summary>
    /// Message then flag: lower-case field names, but the same layout as the other result structs.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SAchievementsResult
    {
      public IntPtr message;
      public byte success;
    };

    /// <summary>
    /// Completes with true or an ApplicationException.
    /// </summary>
    [MonoPInvokeCallback(typeof(AchievementsSendCallback))]
    static void AchievementsSendCallbackImpl(IntPtr ctx, IntPtr taskId, ref POPS_SAchievementsResult result)
    {
      var operation = (PopsApiAsyncResult)PopTask(taskId);
      if (result.success == 1)
      {
        operation.Result = true;
      }
      else
      {
        var message = Marshal.PtrToStringAnsi(result.message);
        var error = new ApplicationException(message);
        operation.Result = error;
      }
      operation.SetCompleted();
    }
    #endregion BeginAchievementsSend

    #region StoreToDisk
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    delegate void AchievementsStoreToDiskCallback(IntPtr ctx, IntPtr pUserData, ref POPS_SAchievementsResult pResult);

    [MonoPInvokeCallback(typeof(AchievementsStoreToDiskCallback))]
    static void AchievementsStoreToDiskCallbackImpl(IntPtr ctx, IntPtr taskId, ref POPS_SAchievementsResult result)
    {
      var operation = (PopsApiAsyncResult)PopTask(taskId);
      if (result.success == 1)
      {
        operation.Result = true;
      }
      else
      {
        var message = Marshal.PtrToStringAnsi(result.message);
        var error = new ApplicationException(message);
        operation.Result = error;
      }
      operation.SetCompleted();
    }
    #endregion


    #region GetAchievements
    /// <summary>
    /// Entries and count come before the user data here, so the task id is the fourth argument.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    delegate void AchievementsGetCallback(IntPtr ctx, IntPtr pEntries, Int32 nEntriesCount, IntPtr pUserData, ref POPS_SAchievementsResult pResult);

    /// <summary>
    /// Three ByValTStr fields hold at most 255 characters each, inline in the struct. The layout
    /// must match native exactly because the array is stepped by Marshal.SizeOf.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SAchievementsGetResultEntry
    {
      /// <summary>
      /// Per-entry success byte; failed entries keep their place in the list.
      /// </summary>
      public byte success;

      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = POPS_MAX_NAME)]
      public String guid;

      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = POPS_MAX_NAME)]
      public String name;

      /// <summary>
      /// languages, descriptions and titles point to arrays of char pointers, each languageCount
      /// long.
      /// </summary>
      public IntPtr languages;

      public IntPtr descriptions;

      public IntPtr titles;

      /// <summary>
      /// Unsigned count shared by the three parallel arrays.
      /// </summary>
      public UInt32 languageCount;

      public byte hidden;

      /// <summary>
      /// Completed-image bytes and their 64-bit length, copied into a managed array during
      /// conversion.
      /// </summary>
      public IntPtr imageDataCompleted;

      public ulong imageDataCompletedSize;

      public IntPtr imageDataIncomplete;

      public ulong imageDataIncompleteSize;

      /// <summary>
      /// Achieved flag; any non-zero value counts as true.
      /// </summary>
      public byte achieved;

      /// <summary>
      /// Progress is copied as an int, without scaling.
      /// </summary>
      public int progress;

      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = POPS_MAX_NAME)]
      public String dateAchieved;

      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = POPS_MAX_NAME)]
      public String dateUpdated;
    }
    /// <summary>
    /// Managed achievement. When Success is false only that field is meaningful.
    /// </summary>
    public class AchievementsGetResultEntry
    {
      public bool Success;

      public String GUID;

      public String Name;

      public ICollection<AchievementDescription> Descriptions;

      public bool Hidden;

      public byte[] ImageDataCompleted;

      public byte[] ImageDataIncomplete;

      public bool Achieved;

      public int Progress;

      public DateTime DateAchieved;

      public DateTime DateUpdated;
    }

    /// <summary>
    /// One language's description and title.
    /// </summary>
    public struct AchievementDescription
    {
      public String Language;

      public String Description;

      public String Title;
    }

    /// <summary>
    /// Here the user data comes after the entries and count, unlike most callbacks.
    /// </summary>
    [MonoPInvokeCallback(typeof(AchievementsGetCallback))]
    static void AchievementsGetCallbackImpl(IntPtr ctx, IntPtr pEntries, Int32 nEntriesCount, IntPtr taskId, ref POPS_SAchievementsResult result)
    {
      // The task id comes from the fourth parameter, matching the delegate order.
      var operation = (PopsApiAsyncResult)PopTask(taskId);
      if (result.success == 1)
      {
        // On success every entry is converted, including entries whose own success byte is zero.
        operation.Result = IntPtrToAchievementsGetResultEntry(pEntries, nEntriesCount);
      }
      else
      {
        var message = Marshal.PtrToStringAnsi(result.message);
        var error = new ApplicationException(message);
        operation.Result = error;
      }
      operation.SetCompleted();
    }
    private static ICollection<AchievementsGetResultEntry> IntPtrToAchievementsGetResultEntry(IntPtr entries, int count)
    {
      // Receives one managed entry per native entry, failed ones included.
      List<AchievementsGetResultEntry> converted = new List<AchievementsGetResultEntry>();

      // Marshalled size, including the four inline 256-character strings.
      var arrayElementSize = Marshal.SizeOf(typeof(POPS_SAchievementsGetResultEntry));
      for (int i = 0; i < count; i++)
      {
        // Element i lies at entries plus i times arrayElementSize.
        var elementPtr = new IntPtr(entries.ToInt64() + arrayElementSize * i);

        // ByValTStr fields are copied from their inline buffers up to the first null, at most 255
        // characters.
        var entryStruct = (POPS_SAchievementsGetResultEntry)Marshal.PtrToStructure(elementPtr, typeof(POPS_SAchievementsGetResultEntry));
        AchievementsGetResultEntry convertedEntry = new AchievementsGetResultEntry();
        // Entries whose success byte is zero are still added to the list, with only Success set
        // and every other field at its default.
        convertedEntry.Success = entryStruct.success != 0;

        if (convertedEntry.Success)
        {
          convertedEntry.GUID = entryStruct.guid;
          convertedEntry.Name = entryStruct.name;

          // Descriptions are built from the three parallel arrays using languageCount.
          convertedEntry.Descriptions = IntToExtAchievementDescription(entryStruct.languageCount, entryStruct.languages, entryStruct.descriptions, entryStruct.titles);

          convertedEntry.Hidden = entryStruct.hidden != 0;
          // Image bytes are copied out of native memory. Sizes are cast to int for Marshal.Copy.
          convertedEntry.ImageDataCompleted = new byte[entryStruct.imageDataCompletedSize];
          // A zero pointer skips the copy and leaves a zero-filled array of the reported size.
          if (entryStruct.imageDataCompleted != IntPtr.Zero)
            Marshal.Copy(entryStruct.imageDataCompleted, convertedEntry.ImageDataCompleted, 0, (int)entryStruct.imageDataCompletedSize);
          convertedEntry.ImageDataIncomplete = new byte[entryStruct.imageDataIncompleteSize];
          if (entryStruct.imageDataIncomplete != IntPtr.Zero)
            Marshal.Copy(entryStruct.imageDataIncomplete, convertedEntry.ImageDataIncomplete, 0, (int)entryStruct.imageDataIncompleteSize);
          convertedEntry.Achieved = entryStruct.achieved != 0;
          convertedEntry.Progress = entryStruct.progress;
          // Inline date strings copied by PtrToStructure; the out arguments below write straight
          // into the entry's fields.
          var dateAchievedString = entryStruct.dateAchieved;
          var dateUpdatedString = entryStruct.dateUpdated;
          // A date that cannot be parsed becomes the local time at conversion.
          if (!DateTime.TryParse(dateAchievedString, out convertedEntry.DateAchieved))
          {
            convertedEntry.DateAchieved = DateTime.Now;
          }
          if (!DateTime.TryParse(dateUpdatedString, out convertedEntry.DateUpdated))
          {
            convertedEntry.DateUpdated = DateTime.Now;
          }
          

        }
        else
        {
          // Logs the failed entry, which is still appended below.
          Log("ENTRY FAILED");
        }

        // Every entry is appended, whatever its success byte.
        converted.Add(convertedEntry);
      }
      return converted;
    }

    /// <summary>
    /// languages, descriptions and titles are parallel arrays of char pointers sharing one count.
    /// Slot i is read at base + i * pointer size, for example offset 16 for i = 2 with 8-byte
    /// pointers.
    /// </summary>
    private static ICollection<AchievementDescription> IntToExtAchievementDescription(UInt32 count, IntPtr languages, IntPtr descriptions, IntPtr titles)
    {
      var toRet = new List<AchievementDescription>();
      // UInt32 loop index; with a count of 0 no pointer is read.
      for (UInt32 i = 0; i < count; i++)
      {
        // Pointer size: 8 bytes on a 64-bit process and 4 on a 32-bit one.
        var arrayElementSize = Marshal.SizeOf(typeof(IntPtr));
        // An int times a UInt32 is widened to long, so the offset does not overflow int.
        var languagePtr = new IntPtr(languages.ToInt64() + arrayElementSize * i);
        var descriptionPtr = new IntPtr(descriptions.ToInt64() + arrayElementSize * i);
        var titlePtr = new IntPtr(titles.ToInt64() + arrayElementSize * i);

        var convertedEntry = new AchievementDescription();
        // Reads the char pointer stored in slot i, then copies its ANSI text; a zero slot gives
        // null.
        convertedEntry.Language = Marshal.PtrToStringAnsi(Marshal.ReadIntPtr(languagePtr));
        convertedEntry.Description = Marshal.PtrToStringAnsi(Marshal.ReadIntPtr(descriptionPtr));
        convertedEntry.Title = Marshal.PtrToStringAnsi(Marshal.ReadIntPtr(titlePtr));

        toRet.Add(convertedEntry);
      }

      return toRet;
    }
    #endregion GetAchievements

    #region ListAchievements

    /// <summary>
    /// Same argument order as the get callback: entries, count, user data, result.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    delegate void AchievementsListCallback(IntPtr ctx, IntPtr pEntries, Int32 nEntriesCount, IntPtr pUserData, ref POPS_SAchievementsResult pResult);

    /// <summary>
    /// Two inline 256-character strings, 512 bytes with the default ANSI character set.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SAchievementsListResultEntry
    {
      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = POPS_MAX_NAME)]
      public String guid;

      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = POPS_MAX_NAME)]
      public String name;
    }
    /// <summary>
    /// Managed GUID and name for one listed achievement.
    /// </summary>
    public class AchievementsListResultEntry
    {
      public String GUID;

      public String Name;
    }

    /// <summary>
    /// Same argument order as the achievements get callback. Each entry holds two inline 256-byte
    /// strings.
    /// </summary>
    [MonoPInvokeCallback(typeof(AchievementsListCallback))]
    static void AchievementsListCallbackImpl(IntPtr ctx, IntPtr pEntries, Int32 nEntriesCount, IntPtr taskId, ref POPS_SAchievementsResult result)
    {
      var operation = (PopsApiAsyncResult)PopTask(taskId);
      if (result.success == 1)
      {
        // Filled only on success; a count of 0 gives an empty list.
        List<AchievementsListResultEntry> toRet = new List<AchievementsListResultEntry>();

        var arrayElementSize = Marshal.SizeOf(typeof(POPS_SAchievementsListResultEntry));
        for (int i = 0; i < nEntriesCount; i++)
        {
          // For example, entry 3 is read at pEntries plus 1536.
          var elementPtr = new IntPtr(pEntries.ToInt64() + arrayElementSize * i);

          var entryStruct = (POPS_SAchievementsListResultEntry)Marshal.PtrToStructure(elementPtr, typeof(POPS_SAchievementsListResultEntry));

          var convertedEntry = new AchievementsListResultEntry();
          convertedEntry.GUID = entryStruct.guid;
          convertedEntry.Name = entryStruct.name;
          toRet.Add(convertedEntry);
        }
        operation.Result = toRet;
      }
      else
      {
        var message = Marshal.PtrToStringAnsi(result.message);
        var error = new ApplicationException(message);
        operation.Result = error;
      }
      operation.SetCompleted();
    }

    #endregion ListAchievements

    #endregion Achievements

    #region AppStats

    #region AppStatsSet

    /// <summary>
    /// Per-key change result: flag, key, error message and error code.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SAppStatsChangeResultEntry
    {
      /// <summary>
      /// A managed bool field marshals as a four-byte value by default, which affects this struct's
      /// size and the step between entries.
      /// </summary>
      public bool success;
      /// <summary>
      /// Key string pointer, copied with PtrToStringAnsi.
      /// </summary>
      public IntPtr key;
      /// <summary>
      /// Error message and code pointers; zero pointers copy as null.
      /// </summary>
      public IntPtr errorMessage;
      public IntPtr errorCode;
    }
    /// <summary>
    /// Overall message and flag for the stats call.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SAppStatsResult
    {
      public IntPtr message;
      public byte success;
    };
    /// <summary>
    /// Managed per-key result.
    /// </summary>
    public class AppStatsChangeResult
    {
      public bool Success;
      public string Key;
      public string ErrorMessage;
      public string ErrorCode;
    }

    /// <summary>
    /// User data comes second here, before the entries and count, unlike the achievements
    /// callbacks.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    delegate void AppStatsCallback(IntPtr ctx, IntPtr pUserData, IntPtr pEntries, Int32 nEntriesCount, ref POPS_SAppStatsResult pResult);

    /// <summary>
    /// Per-key results are read by moving ptr one element size at a time. The overall success flag
    /// decides between a list and an exception.
    /// </summary>
    [MonoPInvokeCallback(typeof(AppStatsCallback))]
    static void AppStatsCallbackImpl(IntPtr ctx, IntPtr taskId, IntPtr pEntries, Int32 nEntriesCount, ref POPS_SAppStatsResult pResult)
    {
      var operation = (PopsApiAsyncResult)PopTask(taskId);
      // Only the overall flag is checked; per-key failures show up as entries with Success false.
      if (pResult.success == 1)
      {
        var toRet = new List<AppStatsChangeResult>();
        // ptr moves forward one element on each pass.
        var ptr = pEntries;
        // On a 64-bit process this is 32 bytes: the four-byte bool, four padding bytes, then three
        // pointers.
        var arrElementSize = Marshal.SizeOf(typeof(POPS_SAppStatsChangeResultEntry));
        for (int i = 0; i < nEntriesCount; i++)
        {
          // The bool field is read from four bytes, and any non-zero value is true.
          var arrayEntry = (POPS_SAppStatsChangeResultEntry)Marshal.PtrToStructure(ptr, typeof(POPS_SAppStatsChangeResultEntry));
          toRet.Add(new AppStatsChangeResult
          {
            Success = arrayEntry.success,
            Key = Marshal.PtrToStringAnsi(arrayEntry.key),
            ErrorMessage = Marshal.PtrToStringAnsi(arrayEntry.errorMessage),
            ErrorCode = Marshal.PtrToStringAnsi(arrayEntry.errorCode),
          });
          // Advanced after the read, so entry i is read at pEntries plus i times arrElementSize.
          ptr = new IntPtr(ptr.ToInt64() + arrElementSize);
        }
        operation.Result = toRet;
      }
      else
      {
        operation.Result = new ApplicationException(Marshal.PtrToStringAnsi(pResult.message));
      }
      operation.SetCompleted();
    }

    #endregion AppStatsSet

    #region AppStatsGet

    /// <summary>
    /// Flag, key, int value, error message and error code.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SAppStatsGetResultEntry
    {
      public bool success;
      public IntPtr key;
      /// <summary>
      /// Stat value as a 32-bit int.
      /// </summary>
      public int value;
      public IntPtr errorMessage;
      public IntPtr errorCode;
    }

    /// <summary>
    /// Managed per-key read result with its value.
    /// </summary>
    public class AppStatsGetResult
    {
      public bool Success;
      public string Key;
      public int Value;
      public string ErrorMessage;
      public string ErrorCode;
    }

    /// <summary>
    /// Same argument order as AppStatsCallback.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    delegate void AppStatsGetCallback(IntPtr ctx, IntPtr pUserData, IntPtr entries, Int32 nEntriesCount, ref POPS_SAppStatsResult pResult);

    /// <summary>
    /// Same walk as AppStatsCallbackImpl, with an int value per key.
    /// </summary>
    [MonoPInvokeCallback(typeof(AppStatsGetCallback))]
    static void AppStatsGetCallbackImpl(IntPtr ctx, IntPtr taskId, IntPtr pEntries, Int32 nEntriesCount, ref POPS_SAppStatsResult pResult)
    {
      var operation = (PopsApiAsyncResult)PopTask(taskId);
      if (pResult.success == 1)
      {
        var toRet = new List<AppStatsGetResult>();
        var ptr = pEntries;
        // On a 64-bit process 40 bytes, with padding after the bool and after the int.
        var arrElementSize = Marshal.SizeOf(typeof(POPS_SAppStatsGetResultEntry));
        for (int i = 0; i < nEntriesCount; i++)
        {
          var arrayEntry = (POPS_SAppStatsGetResultEntry)Marshal.PtrToStructure(ptr, typeof(POPS_SAppStatsGetResultEntry));
          toRet.Add(new AppStatsGetResult
          {
            Success = arrayEntry.success,
            Key = Marshal.PtrToStringAnsi(arrayEntry.key),
            Value = arrayEntry.value,
            ErrorMessage = Marshal.PtrToStringAnsi(arrayEntry.errorMessage),
            ErrorCode = Marshal.PtrToStringAnsi(arrayEntry.errorCode),
          });
          ptr = new IntPtr(ptr.ToInt64() + arrElementSize);
        }
        operation.Result = toRet;
      }
      else
      {
        operation.Result = new ApplicationException(Marshal.PtrToStringAnsi(pResult.message));
      }
      operation.SetCompleted();
    }


    #endregion AppStatsGet

    #endregion AppStats

    #region Feed

    #region POPS_Struct
    /// <summary>
    /// Each feed entry points to its own array of items, which GetItems copies using the
    /// precomputed item size.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SFeedEntry64
    {
      /// <summary>
      /// Item count followed by the pointer to this entry's item array.
      /// </summary>
      public int _nItemCount;
      public IntPtr _pItems;

      /// <summary>
      /// Copies _nItemCount items from _pItems, stepping by POPS_SFeedItemSize; a count of 0 reads
      /// nothing.
      /// </summary>
      public POPS_SFeedItem64[] GetItems()
      {
        // A negative count makes this allocation throw.
        var toRet = new POPS_SFeedItem64[_nItemCount];
        var ptr = _pItems;
        for (int i = 0; i < _nItemCount; i++)
        {
          toRet[i] = (POPS_SFeedItem64)Marshal.PtrToStructure(ptr, typeof(POPS_SFeedItem64));
          // For example, item 2 is read at _pItems plus 64 when the item size is 32.
          ptr = new IntPtr(ptr.ToInt64() + POPS_SFeedItemSize);
        }
        return toRet;
      }
    }
    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SFeedItem64
    {
      /// <summary>
      /// The key text is copied during PtrToStructure.
      /// </summary>
      [MarshalAs(UnmanagedType.LPStr)]
      public string _pKey;
      /// <summary>
      /// Type tag; 0 means the string pointer holds the value.
      /// </summary>
      public int _Type;
      /// <summary>
      /// Read only through GetString, so it is dereferenced only for type 0.
      /// </summary>
      public IntPtr _pString;
      /// <summary>
      /// Numeric value, used for every non-zero type.
      /// </summary>
      public double _nNumber;

      /// <summary>
      /// Type 0 marks a string item. For other types this returns null and the number field
      /// applies.
      /// </summary>
      public string GetString()
      {
        if (_Type == 0)
          return Marshal.PtrToStringAnsi(_pString);
        else
          return null;
      }
    }

    #endregion POPS_Struct

    #region BeginFeedListen

    /// <summary>
    /// No result struct: the entry count alone signals whether anything arrived.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    delegate void FeedCallback(IntPtr ctx, IntPtr userData, IntPtr feedEntries, int noOfEntries);

    /// <summary>
    /// Zero or fewer entries ends the operation with an ApplicationException "no-reply" instead of
    /// an empty list.
    /// </summary>
    [MonoPInvokeCallback(typeof(FeedCallback))]
    static void FeedCallbackImpl(IntPtr ctx, IntPtr taskId, IntPtr feedEntries, int noOfEntries)
    {
      var operation = (PopsApiAsyncResult)PopTask(taskId);



      // Zero or negative counts take the no-reply branch.
      if (noOfEntries > 0)
      {
        var toRet = new List<FeedEntry>();
        var ptr = feedEntries;
        // On a 64-bit process 16 bytes: the int padded to 8, then the pointer.
        var arrElementSize = Marshal.SizeOf(typeof(POPS_SFeedEntry64));
        for (int i = 0; i < noOfEntries; i++)
        {
          // Copies the entry header; its items are copied by GetItems.
          var arrayEntry = (POPS_SFeedEntry64)Marshal.PtrToStructure(ptr, typeof(POPS_SFeedEntry64));
          var convertedEntry = new FeedEntry();
          // Items keep their native order inside each FeedEntry.
          foreach (var pair in arrayEntry.GetItems())
          {
            // Type 0 becomes textual; every other type is treated as numerical.
            if (pair._Type == 0)
            {
              var item = new FeedItemTextual();
              item.Key = pair._pKey;
              item.Value = pair.GetString();
              convertedEntry.AddItem(item);
            }
            else
            {
              var item = new FeedItemNumerical();
              item.Key = pair._pKey;
              // The double is stored as it is for any non-zero type tag.
              item.Value = pair._nNumber;
              convertedEntry.AddItem(item);
            }
          }
          toRet.Add(convertedEntry);
          // Moves one entry forward; entry i is read at feedEntries plus i times 16 on a 64-bit
          // process.
          ptr = new IntPtr(ptr.ToInt64() + arrElementSize);
        }
        // Result is a List<FeedEntry>.
        operation.Result = toRet;
      }
      else
      {
        // The exception message is the literal no-reply, and End rethrows it like any other
        // failure.
        var timeout = new ApplicationException("no-reply");
        operation.Result = timeout;
      }
      operation.SetCompleted();
    }

    #endregion BeginFeedListen

    #endregion Feed

    #region Telemetry

    /// <summary>
    /// The array is marshalled as a native array of POPS_STelemetryData, and its length is sent
    /// separately as pDataCount.
    /// </summary>
    [DllImport("pops_api", CallingConvention = CallingConvention.Cdecl)]
    private static extern void POPS_TelemetrySend(IntPtr ctx, string eventName,
      [MarshalAs(UnmanagedType.LPArray, SizeConst = 0)] POPS_STelemetryData[] pData, int pDataCount);

    /// <summary>
    /// Key and value are inline 128-character buffers including the terminator, so at most 127
    /// characters of each are sent.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_STelemetryData
    {
      /// <summary>
      /// Inline 128-character key; with the default ANSI character set that is one byte per
      /// character.
      /// </summary>
      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = POPS_TELEMETRY_KEYVALUE_SIZE)]
      public string _Key;

      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = POPS_TELEMETRY_KEYVALUE_SIZE)]
      public string _Value;

      /// <summary>
      /// Copies the pair's strings; truncation happens when the struct is marshalled.
      /// </summary>
      public POPS_STelemetryData(KeyValuePair<string, string> keyValue)
      {
        _Key = keyValue.Key;
        _Value = keyValue.Value;
      }
    }

    /// <summary>
    /// Each pair is copied into the fixed-size struct and the whole array is sent in one call.
    /// keyValuePairs must not be null.
    /// </summary>
    public void SendTelemetry(string eventName, List<KeyValuePair<string, string>> keyValuePairs)
    {
      // One struct per pair, in list order.
      var data = new POPS_STelemetryData[keyValuePairs.Count];
      for (int i = 0; i < keyValuePairs.Count; i++)
      {
        data[i] = new POPS_STelemetryData(keyValuePairs[i]);
      }
      // No task id or callback is passed, so this method completes nothing asynchronously and
      // reports no result.
      POPS_TelemetrySend(ctx, eventName, data, data.Length);
    }

    #endregion Telemetry

    #region Newsletter
    /// <summary>
    /// Message and flag result, completed as true or an ApplicationException.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    delegate void NewsletterCallback(IntPtr ctx, IntPtr userData, ref POPS_SNewsletterResult result);

    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SNewsletterResult
    {
      public IntPtr _pMessage;
      public byte _Success;
    }

    [MonoPInvokeCallback(typeof(NewsletterCallback))]
    static void NewsletterCallbackImpl(IntPtr ctx, IntPtr taskId, ref POPS_SNewsletterResult result)
    {
      var operation = (PopsApiAsyncResult)PopTask(taskId);
      if (result._Success == 1)
      {
        operation.Result = true;
      }
      else
      {
        var message = Marshal.PtrToStringAnsi(result._pMessage);
        var error = new ApplicationException(message);
        operation.Result = error;
      }
      operation.SetCompleted();
    }

    #endregion Newsletter

    #region AppGetChildren

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    delegate void GetAppChildrenCallback(IntPtr ctx, IntPtr userData, IntPtr pEntries, int nEntriesCount, ref POPS_SAppGetChildrenResult result);

    /// <summary>
    /// Message and flag for the child-app query.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SAppGetChildrenResult
    {
      public IntPtr message;
      public byte success;
    }
    /// <summary>
    /// Two string pointers and an owned byte, 24 bytes on a 64-bit process.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SAppEntry
    {
      public IntPtr appId;
      public IntPtr appType;
      public byte owned;
    };

    /// <summary>
    /// Managed app record with lower-case public fields.
    /// </summary>
    public class App
    {
      public string id;
      public string type;
      public bool owned;
    };

    /// <summary>
    /// On success the entries become App objects; owned is true for any non-zero byte.
    /// </summary>
    [MonoPInvokeCallback(typeof(GetAppChildrenCallback))]
    static void GetAppChildrenCallbackImpl(IntPtr ctx, IntPtr taskId, IntPtr pEntries, int nEntriesCount, ref POPS_SAppGetChildrenResult result)
    {
      var operation = (PopsApiAsyncResult)PopTask(taskId);
      if (result.success == 1)
      {
        // Converted only on success.
        operation.Result = IntPtrToAppList(pEntries, nEntriesCount);
      }
      else
      {
        var message = Marshal.PtrToStringAnsi(result.message);
        var error = new ApplicationException(message);
        operation.Result = error;
      }
      operation.SetCompleted();
    }

    private static ICollection<App> IntPtrToAppList(IntPtr entries, int count)
    {
      List<App> apps = new List<App>();

      // Marshalled element size, recomputed on each call.
      var arrayElementSize = Marshal.SizeOf(typeof(POPS_SAppEntry));
      for (int i = 0; i < count; i++)
      {
        // For example, the second app (i = 1) is read at entries plus 24 on a 64-bit process.
        var currentPtr = new IntPtr(entries.ToInt64() + arrayElementSize * i);
        var appstruct = (POPS_SAppEntry)Marshal.PtrToStructure(currentPtr, typeof(POPS_SAppEntry));
        var convertedApp = new App();
        convertedApp.id = Marshal.PtrToStringAnsi(appstruct.appId);
        convertedApp.type = Marshal.PtrToStringAnsi(appstruct.appType);
        convertedApp.owned = appstruct.owned != 0;

        apps.Add(convertedApp);
      }
      return apps;
    }

    #endregion AppGetChildren

    #region Social

    /// <summary>
    /// Message and flag. The social result structs below share this shape, except the room results.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SSocialAddFriendResult
    {
      public IntPtr _pMessage;
      public byte _Success;
    }

    /// <summary>
    /// The second parameter is the task id given as user data.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void SocialAddFriendCallback(IntPtr ctx, IntPtr taskId, ref POPS_SSocialAddFriendResult result);
    [MonoPInvokeCallback(typeof(SocialAddFriendCallback))]
    static void SocialAddFriendCallbackImpl(IntPtr ctx, IntPtr taskId,
      ref POPS_SSocialAddFriendResult result)
    {
      var operation = (PopsApiAsyncResult)PopTask(taskId);
      if (result._Success == 1)
      {
        operation.Result = true;
      }
      else
      {
        var message = Marshal.PtrToStringAnsi(result._pMessage);
        var error = new ApplicationException(message);
        operation.Result = error;
      }
      operation.SetCompleted();
    }
    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SSocialRemoveFriendResult
    {
      public IntPtr _pMessage;
      public byte _Success;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void SocialRemoveFriendCallback(IntPtr ctx, IntPtr taskId, ref POPS_SSocialRemoveFriendResult result);
    [MonoPInvokeCallback(typeof(SocialRemoveFriendCallback))]
    static void SocialRemoveFriendCallbackImpl(IntPtr ctx, IntPtr taskId,
      ref POPS_SSocialRemoveFriendResult result)
    {
      var operation = (PopsApiAsyncResult)PopTask(taskId);
      if (result._Success == 1)
      {
        operation.Result = true;
      }
      else
      {
        var message = Marshal.PtrToStringAnsi(result._pMessage);
        var error = new ApplicationException(message);
        operation.Result = error;
      }
      operation.SetCompleted();
    }
    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SSocialRespondToFriendRequestResult
    {
      public IntPtr _pMessage;
      public byte _Success;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void SocialRespondToFriendRequestCallback(IntPtr ctx, IntPtr taskId, ref POPS_SSocialRespondToFriendRequestResult result);
    [MonoPInvokeCallback(typeof(SocialRespondToFriendRequestCallback))]
    static void SocialRespondToFriendRequestCallbackImpl(IntPtr ctx, IntPtr taskId,
      ref POPS_SSocialRespondToFriendRequestResult result)
    {
      var operation = (PopsApiAsyncResult)PopTask(taskId);
      if (result._Success == 1)
      {
        operation.Result = true;
      }
      else
      {
        var message = Marshal.PtrToStringAnsi(result._pMessage);
        var error = new ApplicationException(message);
        operation.Result = error;
      }
      operation.SetCompleted();
    }
    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SSocialRemoveOutgoingFriendRequestResult
    {
      public IntPtr _pMessage;
      public byte _Success;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void SocialRemoveOutgoingFriendRequestCallback(IntPtr ctx, IntPtr taskId, ref POPS_SSocialRemoveOutgoingFriendRequestResult result);
    [MonoPInvokeCallback(typeof(SocialRemoveOutgoingFriendRequestCallback))]
    static void SocialRemoveOutgoingFriendRequestCallbackImpl(IntPtr ctx, IntPtr taskId,
      ref POPS_SSocialRemoveOutgoingFriendRequestResult result)
    {
      var operation = (PopsApiAsyncResult)PopTask(taskId);
      if (result._Success == 1)
      {
        operation.Result = true;
      }
      else
      {
        var message = Marshal.PtrToStringAnsi(result._pMessage);
        var error = new ApplicationException(message);
        operation.Result = error;
      }
      operation.SetCompleted();
    }

    /// <summary>
    /// Values must match the native enum, because the struct field uses this type directly.
    /// </summary>
    public enum SocialFriendRequestType
    {
      /// <summary>
      /// The values are read straight from native memory, so they must keep these numbers.
      /// </summary>
      Ingoing = 0,
      Outgoing = 1
    }

    /// <summary>
    /// Two 256-byte UTF-8 name buffers and a four-byte enum, 516 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SFriendRequest
    {
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = PopsApiWrapper.POPS_MAX_NAME)]
      public Byte[] _UserId;

      [MarshalAs(UnmanagedType.ByValArray, SizeConst = PopsApiWrapper.POPS_MAX_NAME)]
      public Byte[] _Username;

      /// <summary>
      /// Marshalled as its underlying int.
      /// </summary>
      public SocialFriendRequestType Type;
    }

    /// <summary>
    /// Managed request with decoded names.
    /// </summary>
    public struct FriendRequest
    {
      public string UserId;
      public string Username;
      public SocialFriendRequestType Type;
    }

    /// <summary>
    /// Names are inline 256-byte UTF-8 buffers. The length is the first zero byte, capped at 256,
    /// so a buffer with no zero decodes all 256 bytes.
    /// </summary>
    private static FriendRequest IntToExtFriendRequest(POPS_SFriendRequest toConvert)
    {
      var toRet = new FriendRequest();

      // Counts bytes up to the first zero.
      var userIdLength = 0;
      while (userIdLength < POPS_MAX_NAME && toConvert._UserId[userIdLength] != 0) userIdLength++;

      var userNameLength = 0;
      while (userNameLength < POPS_MAX_NAME && toConvert._Username[userNameLength] != 0) userNameLength++;

      // For example, the bytes 61 62 00 give length 2 and decode to ab.
      toRet.UserId = enc.GetString(toConvert._UserId, 0, userIdLength);
      toRet.Username = enc.GetString(toConvert._Username, 0, userNameLength);
      toRet.Type = toConvert.Type;

      return toRet;
    }

    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SSocialGetOpenFriendRequestsResult
    {
      public IntPtr _pMessage;
      public byte _Success;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void SocialGetOpenFriendRequestsCallback(IntPtr ctx, IntPtr taskId, ref POPS_SSocialGetOpenFriendRequestsResult result, IntPtr pEntries, int nEntriesCount);
    /// <summary>
    /// Here the result struct comes before the entries, unlike the friends-list callback.
    /// </summary>
    [MonoPInvokeCallback(typeof(SocialGetOpenFriendRequestsCallback))]
    static void SocialGetOpenFriendRequestsCallbackImpl(IntPtr ctx, IntPtr taskId, ref POPS_SSocialGetOpenFriendRequestsResult result, IntPtr pEntries, int nEntriesCount)
    {
      var operation = (PopsApiAsyncResult)PopTask(taskId);
      if (result._Success == 1)
      {
        // Entries are copied in order; a count of 0 gives an empty array.
        var friendRequests = PtrToArrayOfStructs<POPS_SFriendRequest>(pEntries, nEntriesCount);
        // Result is a FriendRequest array.
        var extResult = Map(friendRequests, IntToExtFriendRequest);
        operation.Result = extResult;
      }
      else
      {
        operation.Result = new ApplicationException(Marshal.PtrToStringAnsi(result._pMessage));
      }
      operation.SetCompleted();
    }

    /// <summary>
    /// Two inline 256-byte UTF-8 buffers, 512 bytes per entry.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SFriendsListEntry
    {
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = PopsApiWrapper.POPS_MAX_NAME)]
      public Byte[] _UserId;

      [MarshalAs(UnmanagedType.ByValArray, SizeConst = PopsApiWrapper.POPS_MAX_NAME)]
      public Byte[] _Username;
    }
    /// <summary>
    /// Managed friend entry with decoded names.
    /// </summary>
    public struct FriendsListEntry
    {
      public string UserId;
      public string Username;
    }

    /// <summary>
    /// Same zero-scan decoding as IntToExtFriendRequest.
    /// </summary>
    private static FriendsListEntry IntToExtFriendsListEntry(POPS_SFriendsListEntry toConvert)
    {
      var toRet = new FriendsListEntry();

      var userIdLength = 0;
      while (userIdLength < POPS_MAX_NAME && toConvert._UserId[userIdLength] != 0) userIdLength++;

      var userNameLength = 0;
      while (userNameLength < POPS_MAX_NAME && toConvert._Username[userNameLength] != 0) userNameLength++;

      toRet.UserId = enc.GetString(toConvert._UserId, 0, userIdLength);
      toRet.Username = enc.GetString(toConvert._Username, 0, userNameLength);

      return toRet;
    }

    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SSocialGetFriendsListResult
    {
      public IntPtr _pMessage;
      public byte _Success;
    }

    /// <summary>
    /// Entries and count come before the result here.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void SocialGetFriendsListCallback(IntPtr ctx, IntPtr taskId, IntPtr pEntries, int nEntriesCount, ref POPS_SSocialGetFriendsListResult result);
    [MonoPInvokeCallback(typeof(SocialGetFriendsListCallback))]
    static void SocialGetFriendsListCallbackImpl(IntPtr ctx, IntPtr taskId, IntPtr pEntries, int nEntriesCount, ref POPS_SSocialGetFriendsListResult result)
    {
      var operation = (PopsApiAsyncResult)PopTask(taskId);
      if (result._Success == 1)
      {
        // Copied in native order; a count of 0 gives an empty array.
        var friends = PtrToArrayOfStructs<POPS_SFriendsListEntry>(pEntries, nEntriesCount);
        var extResult = Map(friends, IntToExtFriendsListEntry);
        operation.Result = extResult;
      }
      else
      {
        operation.Result = new ApplicationException(Marshal.PtrToStringAnsi(result._pMessage));
      }
      operation.SetCompleted();
    }
    /// <summary>
    /// The room name pointer sits between the message and the flag.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SSocialJoinRoomResult
    {
      public IntPtr _pMessage;
      public IntPtr _pRoomName;
      public byte _Success;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void SocialJoinRoomCallback(IntPtr ctx, IntPtr userData, ref POPS_SSocialJoinRoomResult result);
    /// <summary>
    /// Joining and leaving give the room name string on success.
    /// </summary>
    [MonoPInvokeCallback(typeof(SocialJoinRoomCallback))]
    static void SocialJoinRoomCallbackImpl(IntPtr ctx, IntPtr taskId, ref POPS_SSocialJoinRoomResult result)
    {
      var operation = (PopsApiAsyncResult)PopTask(taskId);
      if (result._Success == 1)
      {
        // The room name is copied only on success.
        operation.Result = Marshal.PtrToStringAnsi(result._pRoomName);
      }
      else
      {
        var message = Marshal.PtrToStringAnsi(result._pMessage);
        var error = new ApplicationException(message);
        operation.Result = error;
      }
      operation.SetCompleted();
    }
    /// <summary>
    /// Same shape as the join result.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SSocialLeaveRoomResult
    {
      public IntPtr _pMessage;
      public IntPtr _pRoomName;
      public byte _Success;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void SocialLeaveRoomCallback(IntPtr ctx, IntPtr userData, ref POPS_SSocialLeaveRoomResult result);
    [MonoPInvokeCallback(typeof(SocialLeaveRoomCallback))]
    static void SocialLeaveRoomCallbackImpl(IntPtr ctx, IntPtr taskId, ref POPS_SSocialLeaveRoomResult result)
    {
      var operation = (PopsApiAsyncResult)PopTask(taskId);
      if (result._Success == 1)
      {
        operation.Result = Marshal.PtrToStringAnsi(result._pRoomName);
      }
      else
      {
        var message = Marshal.PtrToStringAnsi(result._pMessage);
        var error = new ApplicationException(message);
        operation.Result = error;
      }
      operation.SetCompleted();
    }
    /// <summary>
    /// Generic social result with message and flag.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SSocialResult
    {
      public IntPtr _pMessage;
      public byte _Success;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void SocialCallback(IntPtr ctx, IntPtr userData, ref POPS_SSocialResult result);
    /// <summary>
    /// Completes with true or an ApplicationException.
    /// </summary>
    [MonoPInvokeCallback(typeof(SocialCallback))]
    static void SocialCallbackImpl(IntPtr ctx, IntPtr taskId,
      ref POPS_SSocialResult result)
    {
      var operation = (PopsApiAsyncResult)PopTask(taskId);
      if (result._Success == 1)
      {
        operation.Result = true;
      }
      else
      {
        var message = Marshal.PtrToStringAnsi(result._pMessage);
        var error = new ApplicationException(message);
        operation.Result = error;
      }
      operation.SetCompleted();
    }

    #region SocialListen

    #region ListenStatus

    /// <summary>
    /// Listener for connection status changes; it returns an int to its caller.
    /// </summary>
    public delegate int SocialListenStatusCallbackDelegate(SocialConnectionStatus result);

    public enum SocialConnectionStatus
    {
      Connect = 0,
      Disconnect = 1,
      Fail = 2,
    }

    /// <summary>
    /// Listener registries are static and therefore shared by all wrapper instances.
    /// </summary>
    private static CallbackManager<SocialListenStatusCallbackDelegate> SocialListenStatusCallbacks =
      new CallbackManager<SocialListenStatusCallbackDelegate>();

    #endregion ListenStatus

    #region ListenMessages

    public enum SocialMessageType
    {
      Normal = 0,
      Room = 1,
      Whisper = 2,
    }

    /// <summary>
    /// Listener for incoming messages; it returns an int.
    /// </summary>
    public delegate int SocialListenMessagesCallbackDelegate(SocialListenMessagesResult result);

    /// <summary>
    /// Managed message fields; _pType tells a normal, room or whisper message apart.
    /// </summary>
    public struct SocialListenMessagesResult
    {
      public SocialMessageType _pType;
      public string _pFromGUID;
      public string _pFromNickname;
      public string _pRoomName;
      public string _pMessage;
      public string _pDelay;
    }

    /// <summary>
    /// Static registry of message listeners, shared by all instances.
    /// </summary>
    private static CallbackManager<SocialListenMessagesCallbackDelegate> SocialListenMessagesCallbacks =
      new CallbackManager<SocialListenMessagesCallbackDelegate>();

    #endregion ListenMessages

    #region ListenPresence

    public enum SocialPresenceAvailability

    {
      Available = 0,
      Away = 1,
      Unavailable = 2,
      DoNotDisturb = 3,
      Offline = 4
    }

    /// <summary>
    /// Listener for presence changes; it returns an int.
    /// </summary>
    public delegate int SocialListenPresenceCallbackDelegate(SocialListenPresenceResult result);

    /// <summary>
    /// Managed presence fields with the sender, room, availability and status.
    /// </summary>
    public struct SocialListenPresenceResult
    {
      public string _pFromGUID;
      public string _pFromNickname;
      public string _pRoomName;
      public SocialPresenceAvailability _eAvailability;
      public string _pStatus;
      public string _pDelay;
    }

    /// <summary>
    /// Static registry of presence listeners, shared by all instances.
    /// </summary>
    private static CallbackManager<SocialListenPresenceCallbackDelegate> SocialListenPresenceCallbacks =
      new CallbackManager<SocialListenPresenceCallbackDelegate>();

    #endregion ListenPresence

    #region ListenFriendListUpdates

    /// <summary>
    /// FriendRequest 0 and Reload 1.
    /// </summary>
    public enum SocialFriendListUpdatesType {
      FriendRequest = 0,
      Reload = 1
    }

    /// <summary>
    /// Listener for friend-list updates; it returns an int.
    /// </summary>
    public delegate int SocialListenFriendListUpdatesCallbackDelegate(SocialListenFriendListUpdatesResult result);

    /// <summary>
    /// Type says which kind of update arrived, and Data carries its text.
    /// </summary>
    public struct SocialListenFriendListUpdatesResult {
      public SocialFriendListUpdatesType Type;
      public string Data;
    }

    /// <summary>
    /// Static registry of friend-list listeners, shared by all instances.
    /// </summary>
    private static CallbackManager<SocialListenFriendListUpdatesCallbackDelegate> SocialListenFriendListUpdatesCallbacks =
      new CallbackManager<SocialListenFriendListUpdatesCallbackDelegate>();

    #endregion

    #endregion SocialListen

    #endregion Social

    #region FileIO

    /// <summary>
    /// Save and upload share this signature.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    delegate void FileStorageSaveCallback(IntPtr ctx, IntPtr userData, ref POPS_SFileStorageResult result);

    /// <summary>
    /// Listing signature: an entries pointer and a count, with no result struct.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    delegate void FileStorageListCallback(IntPtr ctx, IntPtr userData, IntPtr entries, int nEntries);

    /// <summary>
    /// Read and download share this signature.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    delegate void FileStorageReadCallback(IntPtr ctx, IntPtr userData, ref POPS_SFileStorageResult result);

    /// <summary>
    /// Delete uses the same file storage result struct.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    delegate void FileStorageDeleteCallback(IntPtr ctx, IntPtr userData, ref POPS_SFileStorageResult result);

    #region structures

    /// <summary>
    /// No StructLayout attribute here; C# structs are sequential by default, so the field order
    /// still defines the layout.
    /// </summary>
    private struct POPS_SAccountGetMergeStatusResult
    {
      /// <summary>
      /// Status and status message come before the message and flag, unlike most result structs.
      /// </summary>
      public IntPtr _pStatus;
      public IntPtr _pStatusMessage;
      public IntPtr _pMessage;
      public byte _Success;
    }
    #endregion structures

    #endregion FileIO

    #region Callbacks

    #region Account

    #region AccountIsOnline

    /// <summary>
    /// Result delegate for the online check.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void AccountIsOnlineCallback(IntPtr ctx, IntPtr userData, ref POPS_SAccountIsOnlineResult result);

    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SAccountIsOnlineResult
    {
      public IntPtr _pMessage;
      public byte _Success;
    }

    #endregion AccountIsOnline

    #region AccountLogIn

    /// <summary>
    /// Shared by plain, token and shadow login.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void AccountLoginCallback(IntPtr ctx, IntPtr userData, ref POPS_SAccountLoginResult result);
    #endregion BeginAccountLogIn

    #region AccountConnect

    /// <summary>
    /// Same result struct as login.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void AccountConnectCallback(IntPtr ctx, IntPtr userData, ref POPS_SAccountLoginResult result);

    #endregion BeginAccountConnect

    #region GetAccountDetails

    /// <summary>
    /// Carries the details result with its two nested pointers.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void AccountGetDetailsCallback(IntPtr ctx, IntPtr userData, ref POPS_SAccountGetDetailsResult result);

    #endregion GetAccountDetails

    #region ResetPassword

    /// <summary>
    /// Message and flag result for password reset.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void AccountResetPasswordCallback(IntPtr ctx, IntPtr userData, ref POPS_SAccountResetPasswordResult result);

    #endregion ResetPassword

    #region AccountConnections

    /// <summary>
    /// Entries and count come before the result struct.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void AccountConnectionsCallback(IntPtr ctx, IntPtr pUserData, IntPtr pEntries, Int32 nEntriesCount,
                                                     ref POPS_SAccountConnectionsResult result
        );

    #endregion Account Connetions

    #region AccountCreateShadow

    /// <summary>
    /// Message and flag for account creation, shadow creation included.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SAccountCreateResult
    {
      public IntPtr _pMessage;
      public byte _Success;
    }

    /// <summary>
    /// Shared by BeginAccountCreate and BeginAccountCreateShadow.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void AccountCreateCallback(IntPtr ctx, IntPtr userData, ref POPS_SAccountCreateResult result);

    #endregion AccountCreateShadow

    #region InvalidateLoginToken

    /// <summary>
    /// Result delegate for token invalidation.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void InvalidateLoginTokenCallback(IntPtr ctx, IntPtr userData, ref POPS_SInvalidateLoginTokenResult result);

    /// <summary>
    /// Message and flag, the same layout as the other account results.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct POPS_SInvalidateLoginTokenResult
    {
      public IntPtr _pMessage;
      public byte _Success;
    }

    /// <summary>
    /// Completes with true or with an ApplicationException carrying the native message.
    /// </summary>
    [MonoPInvokeCallback(typeof(InvalidateLoginTokenCallback))]
    static void InvalidateLoginTokenCallbackImpl(IntPtr ctx, IntPtr taskId, ref POPS_SInvalidateLoginTokenResult result)
    {
      var operation = (PopsApiAsyncResult)PopTask(taskId);
      if (result._Success == 1)
      {
        operation.Result = true;
      }
      else
      {
        var message = Marshal.PtrToStringAnsi(result._pMessage);
        var error = new ApplicationException(message);
        operation.Result = error;
      }
      operation.SetCompleted();
    }

    #endregion InvalidateLoginToken

    #endregion Account

    #endregion Callbacks
  }
}
