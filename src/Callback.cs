/// <summary>
/// Handler shapes shared by EventNotifyBase, EventNotify, Messenger and the timers.
/// </summary>
public delegate void Callback();
public delegate void Callback<T>(T arg1);
public delegate void Callback<T, U>(T arg1, U arg2);
public delegate void Callback<T, U, V>(T arg1, U arg2, V arg3);

/// <summary>
/// Returns T; the second form takes one argument of type U.
/// </summary>
public delegate T Function<T>();
public delegate T Function<T, U>(U arg1);
