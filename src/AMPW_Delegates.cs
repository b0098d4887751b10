/// <summary>
/// Callback delegate types that return nothing and take zero, one or two typed arguments.
/// </summary>
public delegate void ZENVINIAAction();
public delegate void ZENVINIAAction<T>(T t);
public delegate void ZENVINIAAction<T, K>(T t, K k);
