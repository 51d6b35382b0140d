/*
 * Checks that SimpleCommand runs its handler and raises CanExecuteChanged only when the predicate
 * gives a result other than the last one seen.
 */
using Xunit;

namespace Foundation.Tests
{
	public class SimpleCommandTests
	{
		[Fact]
		public void ExecuteRunsTheHandlerAndCanExecuteChangedIsRaisedOnlyOnAChange()
		{
			var canExecute = true;
			var runs = 0;
			var changes = 0;
			var command = new SimpleCommand(parameter => runs++, parameter => canExecute);
			command.CanExecuteChanged += (sender, args) => changes++;

			Assert.True(command.CanExecute(null));
			// The first CanExecute counts as a change, from no result yet to true.
			Assert.Equal(1, changes);
			command.Execute(null);
			Assert.Equal(1, runs);
			Assert.Equal(1, changes);

			canExecute = false;
			Assert.False(command.CanExecute(null));
			Assert.Equal(2, changes);
		}
	}
}
