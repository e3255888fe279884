using System;
using System.Reflection;
using System.Reflection.Emit;


public delegate IJsonWrapper WrapperFactory ();

internal enum ParserToken {
	/// <summary>
	/// Starts past every char value, so one int can hold either a character or a token.
	/// </summary>
	None          = System.Char.MaxValue + 1,
	Number,
	True,
	False,
	Null,
	CharSeq,
	Char,
	Text,
	Object,
	ObjectPrime,
	Pair,
	PairRest,
	Array,
	ArrayPrime,
	Value,
	ValueRest,
	String,

	// Fake token, used for buffering
	End,

	// Fake token, used for context popping
	Epsilon
}

internal struct PropertyMetadata {
	public MemberInfo Info;
	public bool       IsField;
	public Type       Type;
}
