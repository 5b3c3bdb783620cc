/*
 * Checks that Execute on a RelayCommand runs its action once and that CanExecute reports true.
 * Also checks that BaseViewModel raises PropertyChanged with the given name only while a handler
 * is attached.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Xunit;

namespace JallaLio.Tests
{
    public class ViewModelTests
    {
        [Fact]
        public void RelayCommand_ExecuteRunsItsAction()
        {
            int runs = 0;
            var command = new RelayCommand(() => runs++);

            command.Execute(null);

            Assert.Equal(1, runs);
            Assert.True(command.CanExecute(null));
        }

        [Fact]
        public void BaseViewModel_RaisesPropertyChangedUntilTheHandlerIsRemoved()
        {
            var viewModel = new BaseViewModel();
            var names = new List<string>();
            PropertyChangedEventHandler handler = (sender, e) => names.Add(e.PropertyName);

            viewModel.PropertyChanged += handler;
            viewModel.OnPropertyChanged("DownSpeed");
            // After removal the "UpSpeed" raise adds nothing, so the list holds one name.
            viewModel.PropertyChanged -= handler;
            viewModel.OnPropertyChanged("UpSpeed");

            Assert.Equal(new[] { "DownSpeed" }, names);
        }
    }
}
