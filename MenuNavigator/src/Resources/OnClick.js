// MenuNavigator, DropDownMode OnClick without slow effect: clicking a parent entry shows or
// hides its sub-menu at once instead of following its link.
$(document).ready(function () {
    $("#expnav ul.subnav").prev("a").click(function () {
        $(this).next("ul.subnav").toggle();
        return false;
    });
});
