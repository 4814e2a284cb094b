/*
 * Three ordered states; NotStarted is 0, so default values read NotStarted.
 */
namespace NativeModule;

internal enum Progress
{
	NotStarted,
	Started,
	Finished
}
