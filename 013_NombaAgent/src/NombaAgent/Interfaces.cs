/*
 * Row sources hand out cursors that step with MoveNext, expose the current row and can Reset; the
 * typed variants add a typed current value and Close, beside a string translator.
 */
using System.DirectoryServices;


internal interface ICloseable {
    void Close();
}

internal interface ITypedRowCursor<T0> : IRowCursor, ICloseable {
    [System.Runtime.CompilerServices.SpecialName()]
    T0 CurrentObject() ;
}

internal interface IRowCursor {
    bool MoveNext() ;

    object CurrentObject() ;

    void Reset() ;
}

internal interface ITypedRowSource<T0> : IRowSource {
    ITypedRowCursor<T0> GetEnumerator() ;
}

internal interface IRowSource {
    IRowCursor GetCursor() ;
}

public interface INameTranslator {
    string Translate(string p0) ;
}
