/*
 * Declares a generic callback that receives a member's previous and new value.
 */
namespace Weldevik.ObjectModel;

public delegate void PropertyChangedHandler<in TMember>(TMember oldValue, TMember newValue);
